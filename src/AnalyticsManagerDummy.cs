/// <summary>
/// Analytics that record nothing; platforms with an analytics service derive their own manager.
/// </summary>
public class AnalyticsManagerDummy
{
}
