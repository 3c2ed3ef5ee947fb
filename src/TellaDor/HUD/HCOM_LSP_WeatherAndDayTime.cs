/*
 * Shows the current daytime and weather as sprites. It applies the environment service's current
 * configuration on show and again on each configuration event until hidden. The handler is added
 * in ShowComponent and removed in HideComponent, so those two calls must stay paired.
 */
using TellaDor.Services.EnvironmentService;
using Zenject;

namespace TellaDor.HUD {
  public class HCOM_LSP_WeatherAndDayTime : AbstractHComponent {
    private HDES_LSP_WeatherAndDayTime _descriptor;
    private IEnvironmentService _environmentService;

    [Inject]
    void Construct(IEnvironmentService environmentService) {
      _environmentService = environmentService;
    }

    public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
      base.InitializeComponent(screen, descriptor);
      _descriptor = (HDES_LSP_WeatherAndDayTime) ComponentDescriptor;
    }

    public override void ShowComponent(object screenData) {
      _environmentService.OnEnvConfiguration += EnvironmentServiceOnOnEnvConfiguration;
      HandleOnDaytime(_environmentService.EnvironmentConfig.CurrentDaytime);
      HandleOnWeather(_environmentService.EnvironmentConfig.CurrentWeather);
    }

    void EnvironmentServiceOnOnEnvConfiguration(IEnvironmentConfiguration environmentConfiguration) {
      HandleOnDaytime(environmentConfiguration.CurrentDaytime);
      HandleOnWeather(environmentConfiguration.CurrentWeather);
    }

    void HandleOnDaytime(EnvironmentParams.TDaytime value) {
      // The enum value is used as the array index, so DayTimeImages and WeatherImages must follow
      // their enums' order with one sprite per value; a value of 2 picks the third sprite.
      int iValue = (int) value;
      _descriptor.CurrentDayTimeImage.sprite = _descriptor.DayTimeImages[iValue];
    }

    void HandleOnWeather(EnvironmentParams.TWeather value) {
      int iValue = (int) value;
      _descriptor.CurrentWeatherImage.sprite = _descriptor.WeatherImages[iValue];
    }

    public override void HideComponent() {
      _environmentService.OnEnvConfiguration -= EnvironmentServiceOnOnEnvConfiguration;
    }
  }
}
