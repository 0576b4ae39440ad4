/// <summary>
/// Something that reads values from cTweakablesManager. It registers itself through
/// RegisterForTweakablesUpdate (which hands it to cTweakablesManager.RegisterForTweakablesUpdate);
/// cTweakablesManager then calls UpdateTweakables at once and again each time the remote
/// tweakables are processed.
/// </summary>
public interface ITweakable
{
	void UpdateTweakables();
}
