/// <summary>
/// Contract for a tutorial state that receives tutorial events and level failures, each failure
/// with a reason and a description.
/// </summary>
public interface ITutorialState {
  void EventTriggered(TutorialEventEnum tutEvent);
  void ThrowFailed(Level.FailReason reason, string description);
}
