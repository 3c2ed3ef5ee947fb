using TellaDor;

// ReSharper disable once CheckNamespace

#pragma warning disable 618

public class GlobalPriorityInstaller : JALTALORMonoInstaller
{
    /// <summary>
    /// Adds no bindings to the container.
    /// </summary>
    public override void InstallBindings()
    {
    }
}
