namespace TellaDor.HUD
{
	//mensajes de los indicadores
	public class IndicationMessageData : BasicMessageData
	{
		/// <summary>
		/// Adds nothing to BasicMessageData. Every constructor forwards its arguments unchanged, so
		/// only the type differs.
		/// </summary>
		public IndicationMessageData () : base ()
		{
			//do nothing here
		}

		public IndicationMessageData (string message, string icon) : base (message, icon)
		{ 
			//do nothing here
		}

		public IndicationMessageData (string message, string icon, string atlas) : base (message, icon, atlas)
		{
			//do nothing here
		}

		public IndicationMessageData (string message, string icon, string atlas, float hideAt) : base (message, icon, atlas, hideAt)
		{
			//do nothing here
		}
	}

	//mensaje de controles negativos
	public class ControlsMessageData : BasicMessageData
	{
		/// <summary>
		/// Same shape as IndicationMessageData: no extra fields, and all arguments are forwarded to
		/// the base.
		/// </summary>
		public ControlsMessageData () : base ()
		{
			//do nothing here
		}

		public ControlsMessageData (string message, string icon) : base (message, icon)
		{
			//do nothing here
		}

		public ControlsMessageData (string message, string icon, string atlas) : base (message, icon, atlas)
		{
			//do nothing here
		}

		public ControlsMessageData (string message, string icon, string atlas, float hideAt) : base (message, icon, atlas, hideAt)
		{
			//do nothing here
		}
	}

	//mensaje de infracciones
	public class InfractionMessageData : BasicMessageData
	{
		/// <summary>
		/// Also adds no fields. The parameterless constructor leaves every field null or zero.
		/// </summary>
		public InfractionMessageData () : base ()
		{
			//do nothing here
		}

		/// <summary>
		/// Among these subtypes, only this one offers a message-only constructor.
		/// </summary>
		public InfractionMessageData (string message) : base (message)
		{
			//do nothing here
		}

		public InfractionMessageData (string message, string icon) : base (message, icon)
		{
			//do nothing here
		}

		public InfractionMessageData (string message, string icon, string atlas) : base (message, icon, atlas)
		{
			//do nothing here
		}

		public InfractionMessageData (string message, string icon, string atlas, float hideAt) : base (message, icon, atlas, hideAt)
		{
			//do nothing here
		}
	}

    //mensaje del pedal de embrague
    public class PedalIndicationMessageData : BasicMessageData
    {
        /// <summary>
        /// Same pattern again: a separate type with no extra state, built only through the base
        /// constructors.
        /// </summary>
        public PedalIndicationMessageData() : base()
        {
            //do nothing here
        }

        public PedalIndicationMessageData(string message, string icon) : base(message, icon)
        {
            //do nothing here
        }

        public PedalIndicationMessageData(string message, string icon, string atlas) : base(message, icon, atlas)
        {
            //do nothing here
        }

        public PedalIndicationMessageData(string message, string icon, string atlas, float hideAt) : base(message, icon, atlas, hideAt)
        {
            //do nothing here
        }
    }
}
