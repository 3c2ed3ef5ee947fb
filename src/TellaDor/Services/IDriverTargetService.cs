/*
 * Scene service contract exposing point totals and target values read and written with one shared
 * key type, plus a change event.
 */
namespace TellaDor.Services {

    public interface IDriverTargetService: ISceneService {
        int MaxPoints { get; }
        int CurrentPoints { get; }
        event TargetChange OnTargetChange;

        ITargetValue GetTarget(DriverTargetService.TargetKey targetType);

        void SetTarget(DriverTargetService.TargetKey targetType, ITargetValue targetValue);
	}

}
