/*
 * Holds the wrapped service, substituting the subclass's null service when none is given. It also
 * holds a logger tagged with the wrapped instance's type name, which subclasses use through Log
 * and LogFormat.
 */
namespace Platform
{
	// Decorator for the services. Allows logging of calls to services
	public abstract class ServiceDecorator<TService>
	{
		readonly TService decoratedInstance;
		readonly LoggerTagged logger;

		public ServiceDecorator ()
		{
			// GetNullService runs from this base constructor, before the subclass constructor
			// body, so overrides must not rely on subclass fields.
			decoratedInstance = GetNullService ();
			var type = decoratedInstance.GetType ();
			logger = new LoggerTagged (type.Name);
		}

		public ServiceDecorator (TService wrapped)
		{
			decoratedInstance = wrapped == null ? GetNullService () : wrapped;
			var type = decoratedInstance.GetType ();
			logger = new LoggerTagged (type.Name);
		}

		protected TService wrapped
		{
			get { return decoratedInstance; }
		}

		protected abstract TService GetNullService ();

		protected void Log(string message)
		{
			logger.Log (message);
		}

		protected void LogFormat(string message, params object[] args)
		{
			logger.LogFormat (message, args);
		}
	}
}
