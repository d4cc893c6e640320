namespace Platform
{
	// Decorator for the services. Allows logging of calls to services
	public abstract class ServiceDecorator<IService>
	{
		/// <summary>
		/// Never null: a missing service is replaced by the subclass's null service.
		/// </summary>
		readonly IService decoratedInstance;
		readonly LoggerTagged logger;

		public ServiceDecorator ()
		{
			// GetNullService is virtual and runs before the subclass constructor, so overrides
			// must not depend on subclass fields.
			decoratedInstance = GetNullService ();
			var type = decoratedInstance.GetType ();
			// Log lines are tagged with the name of the concrete wrapped type.
			logger = new LoggerTagged (type.Name);
		}

		public ServiceDecorator (IService wrapped)
		{
			decoratedInstance = wrapped == null ? GetNullService () : wrapped;
			var type = decoratedInstance.GetType ();
			logger = new LoggerTagged (type.Name);
		}

		protected IService wrapped
		{
			get { return decoratedInstance; }
		}

		protected abstract IService GetNullService ();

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
