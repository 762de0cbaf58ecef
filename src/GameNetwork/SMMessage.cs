	/*
	 * A TCPMessage that also has a run step applying its decoded result.
	 */
	namespace GameNetwork
	{
		public abstract class SMMessage : TCPMessage
		{
			public abstract void run (EventReceiver eventReceiver);
		}
	}
