/*
 * Abstract base for objects placed in a cutscene. It holds identity (Id, Name), visibility, alpha
 * and a transient Offset that actions change for shakes and scrolling. It also defines the Init,
 * Reset, Tick, Render and selection hooks that subclasses override. Name changes raise
 * PropertyChanged for bound editors. Binary persistence stores Id, Name and IsVisible; subclasses
 * call base.Read or base.Write first and append their own fields in the same order.
 */
using System;
using System.IO;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris.Engine.Context;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Microsoft.Xna.Framework.Content;

namespace Paris.Game.Cutscenes
{
    public abstract class CutsceneCast : INotifyPropertyChanged
    {
        #region Properties
		
		private string name;
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                notifyPropertyChanged("Name");

            }
        }
		
		/// <summary>
		/// Actions refer to casts by this Guid and resolve them with Cutscene.GetCastInstance.
		/// </summary>
		public Guid Id { get; set; }

		[Browsable(false)]
		[XmlIgnore]
		public abstract Vector2 Position
		{
			get;
			set;
		}
		
		[Browsable(false)]
		[XmlIgnore]
		public virtual bool HorizontalFlipped
		{
			// Default is never flipped, and the setter discards the value; casts that can flip
			// override both.
			get
			{return false;}
			set
			{}
		}
	
		private float alpha;
		[XmlIgnore]
		[Browsable(false)]
		public virtual float Alpha
		{
			get
			{
				return alpha;
			}
			set
			{
				alpha = value;
			}
		}

        /// <summary>
        /// Offset is not persisted; Reset sets it back to zero.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Vector2 Offset { get; set; }

        public bool IsVisible { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        public CutsceneCast()
        {
            IsVisible = true;
            // Goes through the virtual setter, so a subclass override runs here before that
            // subclass's own constructor body.
            Alpha = 1.0f;
        }
		public virtual void Init()
		{
		}
		
		public virtual void Reset()
		{
            Offset = Vector2.Zero;
		}
        public virtual void Tick(float deltaTime)
        {
        }

        public virtual void Render(Vector2 parentPosition, float renderPriority)
        {
        }

        public virtual Rectangle GetSelectionZone()
        {
            return Rectangle.Empty;
        }

        #region Serialization

        protected void notifyPropertyChanged(string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Gives the cast a fresh Guid before serialization if none is set, so a saved cast never
        /// carries Guid.Empty.
        /// </summary>
        [OnSerializing]
        internal void OnSerializing(StreamingContext context)
        {
            if (Id == Guid.Empty)
            {
                Id = Guid.NewGuid();
            }
        }

        public virtual void Read(BinaryReader reader)
        {
            // The Id is stored as its string form and parsed back here.
            Id = new Guid(reader.ReadString());
            Name = reader.ReadString();
            IsVisible = reader.ReadBoolean();
        }

        public virtual void Write(BinaryWriter writer)
        {
            writer.Write(Id.ToString());
            writer.Write(Name);
            writer.Write(IsVisible);
        }

        #endregion
    }
}
