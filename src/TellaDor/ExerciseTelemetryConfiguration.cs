/*
 * Telemetry settings for exercise reports, read from or written to XML. Each monitor id becomes
 * its own element, and the frequency is written as an attribute.
 */
using System.Xml.Serialization;

namespace TellaDor
{
	/// <summary>
	/// Telemetry configuration of exercise reports
	/// </summary>
	public class ExerciseTelemetryConfiguration
	{
		private string[] m_monitorids;
		[XmlElement]
		public string[] monitorids {
			get { return m_monitorids; }
			set { m_monitorids = value; }
		}

		private float m_frequency;
		[XmlAttribute]
		public float frequency {
			get { return m_frequency; }
			set { m_frequency = value; }
		}

		public ExerciseTelemetryConfiguration ()
		{
		}


		public ExerciseTelemetryConfiguration (string[] monitorids, float m_frequency)
		{
			// The caller's array is stored as it is, not copied.
			this.m_monitorids = monitorids;
			this.m_frequency = m_frequency;
		}

	}
}
