namespace Rewired {
    /// <summary>
    /// A Flight Pedals template.
    /// </summary>
	public interface IFlightPedalsTemplate : IControllerTemplate {

		/// <summary>
		/// Each pedal and the slide is exposed as its own template axis.
		/// </summary>
		IControllerTemplateAxis leftPedal { get; }
		IControllerTemplateAxis rightPedal { get; }
		IControllerTemplateAxis slide { get; }
	}
}
