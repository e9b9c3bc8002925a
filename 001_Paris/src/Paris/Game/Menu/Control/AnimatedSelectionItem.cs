/*
 * Shows a menu selection item as an animation. Each tick advances the animator. Each render picks
 * the disabled, selected or unselected animation, with disabled taking priority over selected,
 * unless StayOnAnim is set. It then draws the animator at the given position plus the item's own
 * offset. The selection zone is the animator's current frame rectangle.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Menu;
using Paris.Engine.Menu.Control;
using System.Xml.Schema;

namespace Paris.Game.Menu.Control
{
	public class AnimatedSelectionItem : SelectionItem
	{
		int selectedAnimID;
		int unselectedAnimID;
		int disabledAnimID;

		AnimatedObject2d anim = new AnimatedObject2d();
		public AnimatedObject2d Animator { get { return anim; } }

		bool stayOnAnim;
		public bool StayOnAnim { get { return stayOnAnim; } set { stayOnAnim = value; } }


		public AnimatedSelectionItem( string path, int selectedAnimID, int unselectedAnimID, int disabledAnimID )
		{
			//Load Animation
			Animator.AnimationSetPath = path;

			this.selectedAnimID = selectedAnimID;
			this.unselectedAnimID = unselectedAnimID;
			this.disabledAnimID = disabledAnimID;
		}

		public override void Tick( bool selected, bool hovered, float deltaTime )
		{
			base.Tick( selected, hovered, deltaTime );

			Animator.Tick( deltaTime );
		}

		public override void Render( Vector2 i_vPos, bool i_bSelected, bool i_bCentered )
		{
			base.Render( i_vPos, i_bSelected, i_bCentered );

			if( !Hidden )
			{
				// With StayOnAnim set, whatever animation the caller put on Animator keeps playing
				// and is not replaced by the state-based choice.
				if( !StayOnAnim )
				{
					int animID = unselectedAnimID;

					if( Disabled )
					{
						animID = disabledAnimID;
					}
					else if( i_bSelected )
					{
						animID = selectedAnimID;
					}
					// The ID is assigned only when it differs, so the current animation is not
					// reassigned on every render.
					if( Animator.CurrentAnimation != animID )
					{
						Animator.CurrentAnimation = animID;
					}
				}
				Animator.SetPosition( i_vPos + Position2D );
				Animator.Render();
			}
		}

		public override Rectangle GetSelectionZone( Microsoft.Xna.Framework.Vector2 i_vPos, bool i_bCentered )
		{
			Rectangle rect = Animator.GetCurrentFrameRect( true );
			return rect;
		}
	}
}
