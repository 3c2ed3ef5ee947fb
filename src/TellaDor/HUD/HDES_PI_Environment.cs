/*
 * Holds the environment panel buttons in three sets: weather, time of day and intensity. The
 * weather buttons are typed EnvironmentSelectable, so code reaching them gets that type, while
 * time of day and intensity use plain Selectable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_Environment : AbstractHComponentDescriptor
    {
        public EnvironmentSelectable SunnyButton;
        public EnvironmentSelectable RainyButton;
        public EnvironmentSelectable CloudyButton;
        public EnvironmentSelectable FrozenButton;
        public EnvironmentSelectable HailButton;
        public EnvironmentSelectable SnowButton;

        public Selectable DayButton;
        public Selectable SunsetButton;
        public Selectable NightButton;
        public Selectable DawnButton;

        public Selectable LowIntensityButton;
        public Selectable ModerateIntensityButton;
        public Selectable HighIntensityButton;
    }
}
