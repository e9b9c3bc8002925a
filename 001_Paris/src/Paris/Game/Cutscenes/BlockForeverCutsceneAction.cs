/*
 * A cutscene action that never finishes: IsDone always returns false and the action is forced to
 * block, so once started it holds the cutscene at this point for good.
 */
#region Using Statements
using System.ComponentModel;
using Paris.Game.Data;
using Paris.Engine;
using Paris.Engine.Graphics;
#endregion

namespace Paris.Game.Cutscenes
{
    // types

    [DisplayName("Block Forever")]
    public class BlockForeverCutsceneAction : CutsceneAction
    {
        // fields

        // properties

        public override bool IsDone
        {
            get { return false; }
        }

        public override string UIDisplay
        {
            get { return "Block Forever"; }
        }

        public override bool IsBlocking
        {
            get { return base.IsBlocking; }
            // Assigning false still stores true.
            set { base.IsBlocking = true; } // we are blocking forever
        }

        // constructors

        public BlockForeverCutsceneAction()
        {
            IsBlocking = true;
        }

        // methods
    }
}
