/*
 * Checks that the event hub matches a handler's delegate type against the payload at dispatch
 * time. An int handler given a string is skipped and an error is logged, and the same handler runs
 * once the payload is an int.
 */
using Xunit;

namespace Tests
{
    /// <summary>The event hub calls only handlers whose shape matches the dispatch.</summary>
    public class EventManagerTests
    {
        private enum TestEvent
        {
            Ping
        }

        [Fact]
        public void AHandlerOfTheWrongShapeIsNotCalledAndTheDispatchLogsAnError()
        {
            using TestScene scene = new TestScene();
            int received = 0;
            // The lambda writes into received, so any value other than 0 shows that the handler
            // actually ran.
            System.Action<int> handler = value => received = value;
            EventManager.Instance.AddEventListener(TestEvent.Ping, handler);

            EventManager.Instance.DispatchEvent(TestEvent.Ping, "not an int");
            Assert.Equal(0, received);
            Assert.Contains("Error: 执行出错: Ping", scene.Log);

            EventManager.Instance.DispatchEvent(TestEvent.Ping, 3);
            Assert.Equal(3, received);
            EventManager.Instance.RemoveEventListener(TestEvent.Ping, handler);
        }
    }
}
