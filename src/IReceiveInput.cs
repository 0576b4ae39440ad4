/// <summary>
/// The receiver that cInputManager hands each touch-down to (cInputManager.m_InputReceiver).
/// </summary>
public interface IReceiveInput
{
	void ProcessTap();
}
