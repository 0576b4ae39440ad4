/// <summary>
/// A script under a cPage that needs setting up when its page wakes, even while it is inactive.
/// cPage.AwakeScripts calls OnAwake on every IAwake in its children (inactive ones included)
/// from the page's own Awake.
/// </summary>
public interface IAwake
{
	void OnAwake();
}
