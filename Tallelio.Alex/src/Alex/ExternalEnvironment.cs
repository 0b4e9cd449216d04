namespace Tallelio.Alex
{
	/// <summary>
	/// Base of the static environments of the other assemblies (ContainerEnv, CommanderEnv).
	/// </summary>
	public class ExternalEnvironment
	{
	}
}
