/// <summary>
/// Base of the scene installers of the platform (traffic, scenery, cameras, free routes ...): a JALTALORMonoInstaller.
/// </summary>
public abstract class SMKMonoInstaller : JALTALORMonoInstaller
{
}
