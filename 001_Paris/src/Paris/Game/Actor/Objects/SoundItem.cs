using Paris.Game.Data;

namespace Paris.Game.Actor.Objects
{
    /// <summary>
    /// One sound of a list set on a template, such as the sounds a character plays when it dies.
    /// </summary>
    public class SoundItem
    {
        public SndID Snd { get; set; }
    }
}
