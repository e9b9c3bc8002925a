using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Paris.Game.Data;
using Paris;
using System.IO;

namespace Paris.Game.Cutscenes
{
    /// <summary>
    /// The cutscene action.
    /// </summary>
    public abstract class CutsceneAction : INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// The is blocking.
        /// </summary>
        private bool isBlocking;

        /// <summary>
        /// The cast.
        /// </summary>
        private Guid cast;
        #endregion

        #region Public events
        /// <summary>
        /// The property changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether is blocking.
        /// </summary>
        [Description("Block execution of actions until this action is complete")]
        [Category("General")]
        public virtual bool IsBlocking
        {
            get
            {
                return this.isBlocking;
            }
            set
            {
                // When set, Cutscene starts no further actions until this one reports IsDone.
                this.isBlocking = value;
                this.notifyPropertyChanged("IsBlocking");
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public string CastName
        {
            get
            {
                return string.Empty;
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public virtual string UIDisplay
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the cast.
        /// </summary>
        [Category("General")]
        public Guid Cast
        {
            get
            {
                return this.cast;
            }
            set
            {
                // UIDisplay depends on the cast, so a change here raises a UIDisplay change.
                this.cast = value;
                this.updateUIDisplay();
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether is started.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public bool IsStarted { get; private set; }

        /// <summary>
        /// Gets a value indicating whether is done.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public virtual bool IsDone
        {
            get
            {
                // By default an action is done at once: it ends on its first Tick and, if
                // blocking, lets the cutscene move on in that same frame.
                return true;
            }
        }

        /// <summary>
        /// Gets or sets the cast instance.
        /// </summary>
        [XmlIgnore]
        protected CutsceneCast CastInstance { get; set; }
        #endregion

        #region Public Methods and Operators
        /// <summary>
        /// The reset.
        /// </summary>
        public virtual void Reset()
        {
            this.IsStarted = false;
        }

        /// <summary>
        /// The start.
        /// </summary>
        /// <param name="cast">
        /// The cast.
        /// </param>
        public virtual void Start(CutsceneCast cast)
        {
            // CastInstance is null when the action's Cast id matches no cast in the cutscene.
            this.IsStarted = true;
            this.CastInstance = cast;
        }

        /// <summary>
        /// The end.
        /// </summary>
        public virtual void End()
        {
            // After End the cutscene no longer ticks or renders this action until it is started
            // again.
            this.IsStarted = false;
        }

        /// <summary>
        /// The tick.
        /// </summary>
        /// <param name="deltaTime">
        /// The delta time.
        /// </param>
        public virtual void Tick(float deltaTime)
        {
            // Overrides should update their own state first and then call this, so End runs in the
            // same frame the action becomes done.
            if (this.IsStarted && this.IsDone)
            {
                this.End();
            }
        }

        /// <summary>
        /// The render.
        /// </summary>
        /// <param name="parentPosition">
        /// The parent position.
        /// </param>
        /// <param name="priority">
        /// The priority.
        /// </param>
        public virtual void Render(Vector2 parentPosition, float priority)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// The notify property changed.
        /// </summary>
        /// <param name="propertyName">
        /// The property name.
        /// </param>
        protected void notifyPropertyChanged(string propertyName = "")
        {
            // Copying the handler first keeps it from changing between the null check and the
            // call.
            PropertyChangedEventHandler handler = this.PropertyChanged;
	        if (handler != null) 
	        {
		        handler(this, new PropertyChangedEventArgs(propertyName));
	        }
        }

        /// <summary>
        /// The update ui display.
        /// </summary>
        protected void updateUIDisplay()
        {
            this.notifyPropertyChanged("UIDisplay");
        }

        /// <summary>
        /// The read.
        /// </summary>
        /// <param name="reader">
        /// The reader.
        /// </param>
        public virtual void Read(BinaryReader reader)
        {
            // Base fields come first in the stream: the cast Guid, then the blocking flag.
            // Subclasses append their own fields after calling base, and Write uses the same
            // order.
            this.Cast = reader.ReadGuid();
            this.IsBlocking = reader.ReadBoolean();
        }

        /// <summary>
        /// The write.
        /// </summary>
        /// <param name="writer">
        /// The writer.
        /// </param>
        public virtual void Write(BinaryWriter writer)
        {
            this.Cast.Write(writer);
            writer.Write(this.IsBlocking);
        }
        #endregion
    }
}
