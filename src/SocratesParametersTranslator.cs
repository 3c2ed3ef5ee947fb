/// <summary>
/// Maps session parameters between Socrates' numeric strings and the simulator's named values, with
/// one static method per parameter and direction. Methods toward the simulator change only values
/// that parse as integers and pass anything else through. Methods toward Socrates map the known
/// names and use a default or pass-through for the rest.
/// </summary>
public static class SocratesParametersTranslator
{
    /*
     * The configuration object and the sent strings (to Socrates from SM4L, and to SM4L from
     * Socrates) use various parameters, sometimes with different value types from those our
     * model. So, any time we use them, we have to "translate" them from/to our values model.
     */

    #region Socrates -> TM

    public static string TranslateScenarioToSim(string val)
    {
        int intVal;
        // A value that is already a name, such as "Mineland", fails TryParse and is returned
        // unchanged.
        if (int.TryParse(val, out intVal))
        {
            switch (intVal)
            {
                case 0:
                    val = "MountainPass";
                    break;
                case 2:
                    val = "Testland";
                    break;
                case 5:
                    val = "Mineland";
                    break;
                // Any other number, for example 3, becomes Testland.
                default:
                    val = "Testland";
                    break;
            }
        }

        return val;
    }

    public static string TranslateDayTimeToSim(string val)
    {
        int intVal;
        if (int.TryParse(val, out intVal))
        {
            switch (intVal)
            {
                // Hours 8 to 18 are DAY, 19 is DUSK and 7 is DAWN; every other integer, including
                // negatives and 24 or more, is NIGHT. For example, 22 gives NIGHT and 12 gives
                // DAY.
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                    val = "DAY";
                    break;
                case 19:
                    val = "DUSK";
                    break;
                case 7:
                    val = "DAWN";
                    break;
                default:
                    val = "NIGHT";
                    break;
            }
        }

        return val;
    }

    public static string TranslateWeatherTypeToSim(string val)
    {
        int intVal;
        if (int.TryParse(val, out intVal))
        {
            // Only 0 is SUNNY; any other number, for example 3, is RAINY.
            val = (intVal == 0) ? "SUNNY" : "RAINY";
        }

        return val;
    }

    public static string TranslateVehicleToSim(string val)
    {
        int intVal;
        if (int.TryParse(val, out intVal))
        {
            // Every integer maps to the one vehicle; for example, "4" gives
            // MERCEDES_ACTROS_TRAILER.
            val = "MERCEDES_ACTROS_TRAILER";
        }

        return val;
    }

    public static string TranslateTransmissionTypeToSim(string val)
    {
        int intVal;
        if (int.TryParse(val, out intVal))
        {
            // Only 2 is AUTOMATIC; 0, 1 and any other number are MANUAL.
            val = (intVal == 2) ? "AUTOMATIC" : "MANUAL";
        }

        return val;
    }

    public static string TranslatePayLoadSizeToSim(string val)
    {
        int intVal;
        if (int.TryParse(val, out intVal))
        {
            // Divides by 100 and keeps two decimals, so 1250 gives 12.50; the decimal separator
            // follows the current culture.
            val = string.Format("{0:0.00}", (intVal / 100.0f));
        }

        return val;
    }

    public static string TranslatePayLoadDistributionToSim(string val)
    {
        int intVal;
        if (int.TryParse(val, out intVal))
        {
            // Numbers other than 0, 1 and 2 fall through unchanged; for example, "5" stays "5".
            switch (intVal)
            {
                case 0:
                    val = "MIDDLE";
                    break;
                case 1:
                    val = "FRONT";
                    break;
                case 2:
                    val = "BACK";
                    break;
            }
        }

        return val;
    }

    #endregion

    #region TM -> Socrates

    public static string TranslateScenarioToSocrates(string val)
    {
        switch (val)
        {
            case "MountainPass":
                val = "0";
                break;
            case "Testland":
                val = "2";
                break;
            case "Mineland":
                val = "5";
                break;
            default:
                val = "Testland";
                break;
        }

        return val;
    }

    public static string TranslateDayTimeToSocrates(string val)
    {
        switch (val)
        {
            // DAY becomes hour 10, which TranslateDayTimeToSim maps back to DAY.
            case "DAY":
                val = "10";
                break;
            case "DUSK":
                val = "19";
                break;
            case "DAWN":
                val = "7";
                break;
            // Any name other than the three, including NIGHT, gives hour 22, which maps back to
            // NIGHT.
            default:
                val = "22";
                break;
        }

        return val;
    }

    public static string TranslateTransmissionTypeToSocrates(string val)
    {
        // Any value other than MANUAL, including null, gives "1".
        return (val == "MANUAL") ? "0" : "1";
    }

    public static string TranslateVehicleToSocrates(string val)
    {
        switch (val)
        {
            // Every value, known or not, gives "4".
            case "MERCEDES_ACTROS_TRAILER":
                val = "4";
                break;
            default:
                val = "4";
                break;
        }

        return val;
    }

    public static string TranslateWeatherTypeToSocrates(string val)
    {
        // Any value other than SUNNY gives "3", which TranslateWeatherTypeToSim reads back as
        // RAINY.
        return (val == "SUNNY") ? "0" : "3";
    }

    public static string TranslatePayLoadDistributionToSocrates(string val)
    {
        // Unknown names are returned unchanged.
        switch (val)
        {
            case "MIDDLE":
                val = "0";
                break;
            case "FRONT":
                val = "1";
                break;
            case "BACK":
                val = "2";
                break;
        }

        return val;
    }

    public static string TranslatePayLoadSizeToSocrates(string val)
    {
        float f;
        if (float.TryParse(val, out f))
        {
            // Multiplies by 100 and formats with the current culture, so 12.5 gives 1250; text
            // that fails to parse is returned as is.
            val = string.Format("{0}", f * 100f);
        }

        return val;
    }

    #endregion
}
