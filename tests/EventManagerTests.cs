using Xunit;

namespace Tests
{
    /// <summary>The event hub calls only handlers whose shape matches the dispatch.</summary>
    public class EventManagerTests
    {
        [Fact]
        public void AHandlerOfTheWrongShapeIsNotCalledAndTheDispatchLogsAnError()
        {
            using TestScene scene = new TestScene();
            int received = 0;
            System.Action<int> handler = value => received = value;
            EventManager.Instance.AddEventListener(EnemyEvent.EnterTarget, handler);

            EventManager.Instance.DispatchEvent(EnemyEvent.EnterTarget, "not an int");
            Assert.Equal(0, received);
            Assert.Contains("Error: 执行出错: EnterTarget", scene.Log);

            EventManager.Instance.DispatchEvent(EnemyEvent.EnterTarget, 3);
            Assert.Equal(3, received);
            EventManager.Instance.RemoveEventListener(EnemyEvent.EnterTarget, handler);
        }
    }
}
