/*
 * Gives the queue check success result the OK value of SMQueueCheck.
 */
namespace GameNetwork.Login
{
    public enum QueueCheck
    {
        QUEUE_CHECK_OK = SMQueueCheck.OK,
    }
}
