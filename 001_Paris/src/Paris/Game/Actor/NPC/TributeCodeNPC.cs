/*
 * Grants the Tribute reward when the host player's controller reports the tribute code. On each
 * tick after the base tick, it checks the host's PlayerController. On a hit it takes the first
 * spawned player, and if that player's save still shows the reward as Hidden, it marks it
 * JustStocked, clears LastSelectedReward and shows a popup with the reward's name and icon.
 */
using System;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Engine;
using Paris.Engine.System;
using Paris.Engine.Scene;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Messaging;
using Paris.Engine.Audio;
using Paris.Game.Data;
using Paris.Game.Actor.Objects;
using Paris.Game.Controller;

namespace Paris.Game.Actor.NPC
{
    internal class TributeCodeNPC : TalkNPC
    {
        public TributeCodeNPC()
        {
            NPCType = TalkNPC.NPCTypes.TributeCode;
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            PlayerController controller = (PlayerController)PlayerManager.Singleton.HostPlayer.Controller;
            if (controller.DidTributeCode())
            {
                // Adding new reward
                PlayerSpawner pSpawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
                Player player = null;
                if (pSpawner != null && Scene2d.Active != null && pSpawner.Players.Count > 0)
                    player = pSpawner.Players[0];

                RewardType rewardType = RewardType.Tribute;
                // Only a Hidden reward changes, so repeating the code adds nothing more. The chest
                // sound below plays on every hit, whether or not a reward was added.
                if (player != null && player.CurrentSave != null && player.CurrentSave.RewardState[(int)rewardType] == RewardLockState.Hidden)
                {
                    player.CurrentSave.RewardState[(int)rewardType] = RewardLockState.JustStocked;
                    player.CurrentSave.LastSelectedReward = -1;
                    int iconIndex = (int)GameInfo.Singleton.Rewards[(int)rewardType].IconSelected;
                    player.PersonalHUD.AddPopup(GameInfo.Singleton.Rewards[(int)rewardType].Name, LocID.popupGhostSirenAddedMessage, Vector2.Zero, "2d\\Animations\\GameObjects\\Pickups\\Pickups", iconIndex, String.Empty);
                }

                AudioManager.Singleton.PlaySound((int)SndID.Chest_Closing);
            }
        }
    }
}
