/*
 * Fills the Player class's static tables once, from constants and JupiterAnimList members only. It
 * sets the slowdown meter's offset and three colours, two arrays of attachment offsets
 * (HOOK_OFFSETS and GUN_OFFSETS), and PLAYER_ANIM_INFO. PLAYER_ANIM_INFO has one AnimInfo per
 * player animation slot, naming the body, flash, hook, arm, helmet and, in one case, cape clips to
 * use. The fields are static, so every Player instance reads the same objects, and changing an
 * element of one of these arrays changes it for all players. PLAYER_ANIM_INFO entries are reached
 * only by position, so the order of the entries is part of its meaning.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.AnimationData;
using Paris.Engine.Types;
namespace Paris.Game.Actor
{
    public partial class Player : Character
    {
        /// <summary>
        /// C# runs this static constructor at most once, before the first Player is created or any
        /// static member of Player is touched, so these fields are set before any Player code can
        /// read them. Static field initializers in any part of the partial class run before this
        /// body. If anything here throws, the type fails to initialize and every later use of
        /// Player throws TypeInitializationException, so a JupiterAnimList member that fails on
        /// access would make Player unusable rather than leave one entry blank.
        /// </summary>
        static Player()
        {
            // The meter is shifted 4 units along negative Y and not at all along X. In XNA screen
            // space Y grows downward, so a negative Y moves the meter up from whatever point this
            // offset is added to.
            SLOWDOWN_METER_OFFSET = new Vector2(0.0f, -4.0f);
            // The Color(int, int, int) constructor takes red, green and blue from 0 to 255 and
            // sets alpha to 255, so this fill colour is fully opaque.
            SLOWDOWN_METER_FILL_COLOR = new Color(255, 76, 114);
            // Color.White is all four channels at 255, which is opaque white and clearly different
            // from both tinted meter colours.
            SLOWDOWN_METER_RECHARGE_FLASH_COLOR = Color.White;
            // This is also opaque, through the same three-argument constructor, and its channel
            // values differ from SLOWDOWN_METER_FILL_COLOR, so the toggle fill can be told apart
            // from the normal fill.
            SLOWDOWN_METER_TOGGLE_FILL_COLOR = new Color(241, 174, 102);
            // Holds five offsets, valid indices 0 to 4, and reading index 5 or above throws
            // IndexOutOfRangeException. Every Z is 0, so adding one of these to a position moves
            // it only in X and Y. X stays between 2 and 8 and Y between -15 and -9, all negative,
            // so each point lies above the origin in screen space. For example, HOOK_OFFSETS[2] is
            // (8, -12, 0): 8 along X and 12 upward.
            HOOK_OFFSETS = new Vector3[]
                {
                    new Vector3(3,-15,0),
                    new Vector3(2,-12,0),
                    new Vector3(8,-12,0),
                    new Vector3(4,-10,0),
                    new Vector3(6,-9,0)
                };
            // Holds nine offsets, valid indices 0 to 8, again with Z fixed at 0. Reading down the
            // array, Y only increases: -24, -20, -18, -15, -8, -4, 0, 4, 8. X rises from 4 to its
            // peak of 24 at index 4 and falls back to 4 at index 8. The points therefore trace a
            // curve that starts above the origin, swings out to the right and ends below it.
            // Indices 0 and 8 share X = 4 but are 32 apart in Y. Adding an entry anywhere but the
            // end changes the offset found at every later index.
            GUN_OFFSETS = new Vector3[]
                {
                    new Vector3(4,-24,0),
                    new Vector3(12,-20,0),
                    new Vector3(16,-18,0),
                    new Vector3(20,-15,0),
                    new Vector3(24,-8,0),
                    new Vector3(16,-4,0),
                    new Vector3(12,0,0),
                    new Vector3(8,4,0),
                    new Vector3(4,8,0),
                };
            // Builds 39 entries, indices 0 to 38, and each entry is found only by its position.
            // The comment labels beside some entries do not take part in the lookup, so inserting,
            // removing or reordering an entry moves every entry after it to a new index. Several
            // slots share identical clip sets: the JumpbBody set fills indices 2, 3, 7, 8, 12 and
            // 13, and Landing01 fills every body slot at indices 17 and 19 to 23. Indices 12 to 18
            // and the last four entries carry no label, so their meaning comes only from the index
            // that selects them.
            PLAYER_ANIM_INFO = new AnimInfo[]
                {
                    //IDLE_NORMAL
                    new AnimInfo
                    {
                        // Each fully specified entry fills four body slots: a plain clip, a flash
                        // clip, a clip with the hook or anchor, and a flash clip with the hook or
                        // anchor. It also fills an ArmAnimInfo with a normal, a gun and a
                        // hook-hand arm clip, and a helmet clip. Entries built from a single clip,
                        // such as Death01, Pull or IdleWithCloak, put that clip in all four body
                        // slots, so the body clip is the same whichever slot is picked. They also
                        // leave ArmAnimations at AnimInfo's default. HelmetAnimation is set to
                        // null only for the Death01 entry. It is left unset for the pull-spin, the
                        // three cloak entries, the whistle entry and the three surprise or
                        // disappointed entries. The WallslideNoanchor entry repeats the no-anchor
                        // clips in its hook slots, where the normal wall-slide entry uses
                        // WallslideAnchor. Only the final running-backward entry sets
                        // CapeAnimation.
                        BodyAnimation = JupiterAnimList.IdleBody,
                        BodyFlashAnimation = JupiterAnimList.IdleBodyflash,
                        BodyHookAnimation = JupiterAnimList.IdleBodyanchor,
                        BodyHookFlashAnimation = JupiterAnimList.IdleBodyanchorflash,
                        ArmAnimations = new ArmAnimInfo
                        {
                            NormalAnimation = JupiterAnimList.IdleArm,
                            GunAnimation = JupiterAnimList.IdleGun000,
                            HookAnimation = JupiterAnimList.IdleHookhand000
                        },
                        HelmetAnimation = JupiterAnimList.IdleInvincibility
                    },
                    //IDLE_RUN
                    new AnimInfo
                    {
                        BodyAnimation = JupiterAnimList.RunBody,
                        BodyFlashAnimation = JupiterAnimList.RunBodyflash,
                        BodyHookAnimation = JupiterAnimList.RunBodyWithanchor,
                        BodyHookFlashAnimation = JupiterAnimList.RunBodyWithanchorflash,
                        ArmAnimations = new ArmAnimInfo
                        {
                            NormalAnimation = JupiterAnimList.RunArm,
                            GunAnimation = JupiterAnimList.RunGun000,
                            HookAnimation = JupiterAnimList.RunHookhand000
                        },
                        HelmetAnimation = JupiterAnimList.RunInvincibility
                    },
                    //JUMP_S_NORMAL
                    new AnimInfo
                    {
                        BodyAnimation = JupiterAnimList.JumpbBody,
                        BodyFlashAnimation = JupiterAnimList.JumpbBodyflash,
                        BodyHookAnimation = JupiterAnimList.JumpbBodyWithanchor,
                        BodyHookFlashAnimation = JupiterAnimList.JumpbBodyWithanchorflash,
                        ArmAnimations = new ArmAnimInfo
                        {
                            NormalAnimation = JupiterAnimList.JumpbArm,
                            GunAnimation = JupiterAnimList.JumpbGun000,
                            HookAnimation = JupiterAnimList.JumpbHookhand000
                        },
                        HelmetAnimation = JupiterAnimList.JumpbInvincibility
                    },
                    //JUMP_S_RUN
                    new AnimInfo
                    {
                        BodyAnimation = JupiterAnimList.JumpbBody,
                        BodyFlashAnimation = JupiterAnimList.JumpbBodyflash,
                        BodyHookAnimation = JupiterAnimList.JumpbBodyWithanchor,
                        BodyHookFlashAnimation = JupiterAnimList.JumpbBodyWithanchorflash,
                        ArmAnimations = new ArmAnimInfo
                        {
                            NormalAnimation = JupiterAnimList.JumpbArm,
                            GunAnimation = JupiterAnimList.JumpbGun000,
                            HookAnimation = JupiterAnimList.JumpbHookhand000
                        },
                        HelmetAnimation = JupiterAnimList.JumpbInvincibility
                    },
                    //JUMP_M_NORMAL
                    new AnimInfo
                    {
                        BodyAnimation = JupiterAnimList.JumpcBody,
                        BodyFlashAnimation = JupiterAnimList.JumpcBodyflash,
                        BodyHookAnimation = JupiterAnimList.JumpcBodyWithanchor,
                        BodyHookFlashAnimation = JupiterAnimList.JumpcBodyWithanchorflash,
                        ArmAnimations = new ArmAnimInfo
                        {
                            NormalAnimation = JupiterAnimList.JumpcArm,
                            GunAnimation = JupiterAnimList.JumpcGun000,
                            HookAnimation = JupiterAnimList.JumpcHookhand000
                        },
                        HelmetAnimation = JupiterAnimList.JumpcInvincibility
                    },
                    //JUMP_M_RUN
                    new AnimInfo
                    {
                        BodyAnimation = JupiterAnimList.JumpdBody,
                        BodyFlashAnimation = JupiterAnimList.JumpdBodyflash,
                        BodyHookAnimation = JupiterAnimList.JumpdBodyWithanchor,
                        BodyHookFlashAnimation = JupiterAnimList.JumpdBodyWithanchorflash,
                        ArmAnimations = new ArmAnimInfo
                        {
                            NormalAnimation = JupiterAnimList.JumpdArm,
                            GunAnimation = JupiterAnimList.JumpdGun000,
                            HookAnimation = JupiterAnimList.JumpdHookhand000
                        },
                        HelmetAnimation = JupiterAnimList.JumpdInvincibility
                    },
                    //LAND_NORMAL
                    new AnimInfo
                    {
                        BodyAnimation = JupiterAnimList.LandingBody,
                        BodyFlashAnimation = JupiterAnimList.LandingBodyflash,
                        BodyHookAnimation = JupiterAnimList.LandingBodyWithanchor,
                        BodyHookFlashAnimation = JupiterAnimList.LandingBodyWithanchorflash,
                        ArmAnimations = new ArmAnimInfo
                        {
                            NormalAnimation = JupiterAnimList.LandingArm,
                            GunAnimation = JupiterAnimList.LandingGun000,
                            HookAnimation = JupiterAnimList.LandingHookhand000
                        },
                        HelmetAnimation = JupiterAnimList.LandingInvincibility
                    },

                    //JUMP_SHORT_NOTAP_RUN
                    new AnimInfo
                    {
                        BodyAnimation = JupiterAnimList.JumpbBody,
                        BodyFlashAnimation = JupiterAnimList.JumpbBodyflash,
                        BodyHookAnimation = JupiterAnimList.JumpbBodyWithanchor,
                        BodyHookFlashAnimation = JupiterAnimList.JumpbBodyWithanchorflash,
                        ArmAnimations = new ArmAnimInfo
                        {
                            NormalAnimation = JupiterAnimList.JumpbArm,
                            GunAnimation = JupiterAnimList.JumpbGun000,
                            HookAnimation = JupiterAnimList.JumpbHookhand000
                        },
                        HelmetAnimation = JupiterAnimList.JumpbInvincibility
                    },
                    //JUMP_SHORT_TAP_RUN
                    new AnimInfo
                    {
                        BodyAnimation = JupiterAnimList.JumpbBody,
                        BodyFlashAnimation = JupiterAnimList.JumpbBodyflash,
                        BodyHookAnimation = JupiterAnimList.JumpbBodyWithanchor,
                        BodyHookFlashAnimation = JupiterAnimList.JumpbBodyWithanchorflash,
                        ArmAnimations = new ArmAnimInfo
                        {
                            NormalAnimation = JupiterAnimList.JumpbArm,
                            GunAnimation = JupiterAnimList.JumpbGun000,
                            HookAnimation = JupiterAnimList.JumpbHookhand000
                        },
                        HelmetAnimation = JupiterAnimList.JumpbInvincibility
                    },
                    //JUMP_MED_NOTAP_RUN
                    new AnimInfo
                    {
                        BodyAnimation = JupiterAnimList.JumpcBody,
                        BodyFlashAnimation = JupiterAnimList.JumpcBodyflash,
                        BodyHookAnimation = JupiterAnimList.JumpcBodyWithanchor,
                        BodyHookFlashAnimation = JupiterAnimList.JumpcBodyWithanchorflash,
                        ArmAnimations = new ArmAnimInfo
                        {
                            NormalAnimation = JupiterAnimList.JumpcArm,
                            GunAnimation = JupiterAnimList.JumpcGun000,
                            HookAnimation = JupiterAnimList.JumpcHookhand000
                        },
                        HelmetAnimation = JupiterAnimList.JumpcInvincibility
                    },
                    //JUMP_MED_TAP_RUN
                    new AnimInfo
                    {
                        BodyAnimation = JupiterAnimList.JumpdBody,
                        BodyFlashAnimation = JupiterAnimList.JumpdBodyflash,
                        BodyHookAnimation = JupiterAnimList.JumpdBodyWithanchor,
                        BodyHookFlashAnimation = JupiterAnimList.JumpdBodyWithanchorflash,
                        ArmAnimations = new ArmAnimInfo
                        {
                            NormalAnimation = JupiterAnimList.JumpdArm,
                            GunAnimation = JupiterAnimList.JumpdGun000,
                            HookAnimation = JupiterAnimList.JumpdHookhand000
                        },
                        HelmetAnimation = JupiterAnimList.JumpdInvincibility
                    },
                    //LAND_HEAVY_IDLE
                    new AnimInfo
                    {
                        BodyAnimation = JupiterAnimList.LandingBody, 
                        BodyFlashAnimation = JupiterAnimList.LandingBodyflash,
                        BodyHookAnimation = JupiterAnimList.LandingBodyWithanchor,
                        BodyHookFlashAnimation = JupiterAnimList.LandingBodyWithanchorflash,
                        ArmAnimations = new ArmAnimInfo
                        {
                            NormalAnimation = JupiterAnimList.LandingArm,
                            GunAnimation = JupiterAnimList.LandingGun000,
                            HookAnimation = JupiterAnimList.LandingHookhand000
                        },
                        HelmetAnimation = JupiterAnimList.LandingInvincibility
                    },
                    new AnimInfo
                    {
                        BodyAnimation = JupiterAnimList.JumpbBody,
                        BodyFlashAnimation = JupiterAnimList.JumpbBodyflash,
                        BodyHookAnimation = JupiterAnimList.JumpbBodyWithanchor,
                        BodyHookFlashAnimation = JupiterAnimList.JumpbBodyWithanchorflash,
                        ArmAnimations = new ArmAnimInfo
                        {
                            NormalAnimation = JupiterAnimList.JumpbArm,
                            GunAnimation = JupiterAnimList.JumpbGun000,
                            HookAnimation = JupiterAnimList.JumpbHookhand000
                        },
                        HelmetAnimation = JupiterAnimList.JumpbInvincibility
                    },
                    new AnimInfo
                    {
                        BodyAnimation = JupiterAnimList.JumpbBody,
                        BodyFlashAnimation = JupiterAnimList.JumpbBodyflash,
                        BodyHookAnimation = JupiterAnimList.JumpbBodyWithanchor,
                        BodyHookFlashAnimation = JupiterAnimList.JumpbBodyWithanchorflash,
                        ArmAnimations = new ArmAnimInfo
                        {
                            NormalAnimation = JupiterAnimList.JumpbArm,
                            GunAnimation = JupiterAnimList.JumpbGun000,
                            HookAnimation = JupiterAnimList.JumpbHookhand000
                        },
                        HelmetAnimation = JupiterAnimList.JumpbInvincibility
                    },
                    new AnimInfo
                    {
                        BodyAnimation = JupiterAnimList.JumpcBody,
                        BodyFlashAnimation = JupiterAnimList.JumpcBodyflash,
                        BodyHookAnimation = JupiterAnimList.JumpcBodyWithanchor,
                        BodyHookFlashAnimation = JupiterAnimList.JumpcBodyWithanchorflash,
                        ArmAnimations = new ArmAnimInfo
                        {
                            NormalAnimation = JupiterAnimList.JumpcArm,
                            GunAnimation = JupiterAnimList.JumpcGun000,
                            HookAnimation = JupiterAnimList.JumpcHookhand000
                        },
                        HelmetAnimation = JupiterAnimList.JumpcInvincibility
                    },
                    new AnimInfo
                    {
                        BodyAnimation = JupiterAnimList.JumpdfastBody,
                        BodyFlashAnimation = JupiterAnimList.JumpdfastBodyflash,
                        BodyHookAnimation = JupiterAnimList.JumpdfastBodyWithanchor,
                        BodyHookFlashAnimation = JupiterAnimList.JumpdfastBodyWithanchorflash,
                        ArmAnimations = new ArmAnimInfo
                        {
                            NormalAnimation = JupiterAnimList.JumpdfastArm,
                            GunAnimation = JupiterAnimList.JumpdfastGun000,
                            HookAnimation = JupiterAnimList.JumpdfastHookhand000
                        },
                        HelmetAnimation = JupiterAnimList.JumpdfastInvincibility
                    },
                    new AnimInfo
                    {
                        BodyAnimation = JupiterAnimList.Landingheavy01,
                        BodyFlashAnimation = JupiterAnimList.Landingheavy01,
                        BodyHookAnimation = JupiterAnimList.Landingheavy01,
                        BodyHookFlashAnimation = JupiterAnimList.Landingheavy01,
                        HelmetAnimation = JupiterAnimList.LandingheavyInvincibility
                    },
                    new AnimInfo
                    {
                        BodyAnimation = JupiterAnimList.Landing01,
                        BodyFlashAnimation = JupiterAnimList.Landing01,
                        BodyHookAnimation = JupiterAnimList.Landing01,
                        BodyHookFlashAnimation = JupiterAnimList.Landing01,
                        HelmetAnimation = JupiterAnimList.LandingInvincibility
                    },
                     new AnimInfo
                     {
                         BodyAnimation = JupiterAnimList.Death01,
                         BodyFlashAnimation = JupiterAnimList.Death01,
                         BodyHookAnimation = JupiterAnimList.Death01,
                         BodyHookFlashAnimation = JupiterAnimList.Death01,
                         HelmetAnimation = null
                     },

                        //LAND_NORMAL_IDLE
                    new AnimInfo
                    {
                        BodyAnimation = JupiterAnimList.Landing01, 
                        BodyFlashAnimation = JupiterAnimList.Landing01,
                        BodyHookAnimation = JupiterAnimList.Landing01,
                        BodyHookFlashAnimation = JupiterAnimList.Landing01,
                        HelmetAnimation = JupiterAnimList.LandingInvincibility,
                    },
                    //LAND_NORMAL_RUN
                    new AnimInfo
                    {
                        BodyAnimation = JupiterAnimList.Landing01, 
                        BodyFlashAnimation = JupiterAnimList.Landing01,
                        BodyHookAnimation = JupiterAnimList.Landing01,
                        BodyHookFlashAnimation = JupiterAnimList.Landing01,
                        HelmetAnimation = JupiterAnimList.LandingInvincibility,
                    },
                    //LAND_HEAVY_RUN
                    new AnimInfo
                    {
                        BodyAnimation = JupiterAnimList.Landing01, 
                        BodyFlashAnimation = JupiterAnimList.Landing01,
                        BodyHookAnimation = JupiterAnimList.Landing01,
                        BodyHookFlashAnimation = JupiterAnimList.Landing01,
                        HelmetAnimation = JupiterAnimList.LandingInvincibility,
                    },

                     new AnimInfo
                    {
                        BodyAnimation = JupiterAnimList.Landing01, 
                        BodyFlashAnimation = JupiterAnimList.Landing01,
                        BodyHookAnimation = JupiterAnimList.Landing01,
                        BodyHookFlashAnimation = JupiterAnimList.Landing01,
                        HelmetAnimation = JupiterAnimList.LandingInvincibility,
                    },
                     new AnimInfo
                    {
                        BodyAnimation = JupiterAnimList.Landing01, 
                        BodyFlashAnimation = JupiterAnimList.Landing01,
                        BodyHookAnimation = JupiterAnimList.Landing01,
                        BodyHookFlashAnimation = JupiterAnimList.Landing01,
                        HelmetAnimation = JupiterAnimList.LandingInvincibility,
                    },
                     //WALL_SLIDE_NORMAL
                    new AnimInfo
                    {
                        BodyAnimation = JupiterAnimList.WallslideNoanchor,
                        BodyFlashAnimation = JupiterAnimList.WallslideNoanchorFlash,
                        BodyHookAnimation = JupiterAnimList.WallslideAnchor,
                        BodyHookFlashAnimation =  JupiterAnimList.WallslideAnchorFlash,
                        ArmAnimations = new ArmAnimInfo
                        {
                            NormalAnimation = JupiterAnimList.WallslideArm,
                            GunAnimation = JupiterAnimList.WallslideGun000,
                            HookAnimation = JupiterAnimList.WallslideHookhand000
                        },
                        HelmetAnimation = JupiterAnimList.WallslideInvincibility
                    },
                     //WALL_PUSH_NORMAL
                    new AnimInfo
                    {
                        BodyAnimation = JupiterAnimList.Wallpush01, 
                        BodyFlashAnimation = JupiterAnimList.Wallpush01,
                        BodyHookAnimation = JupiterAnimList.Wallpush01,
                        BodyHookFlashAnimation = JupiterAnimList.Wallpush01,
                        HelmetAnimation = JupiterAnimList.WallpushInvincibility
                    },
                     //IDLE_AIMLOCK
                    new AnimInfo
                    {
                        BodyAnimation = JupiterAnimList.IdleaimlockBody,
                        BodyFlashAnimation = JupiterAnimList.IdleaimlockBodyflash,
                        BodyHookAnimation = JupiterAnimList.IdleaimlockBodyanchor,
                        BodyHookFlashAnimation = JupiterAnimList.IdleaimlockBodyanchorflash,
                        ArmAnimations = new ArmAnimInfo
                        {
                            NormalAnimation = JupiterAnimList.IdleaimlockArm,
                            GunAnimation = JupiterAnimList.IdleaimlockGun000,
                            HookAnimation = JupiterAnimList.IdleaimlockHookhand000
                        },
                        HelmetAnimation = JupiterAnimList.IdleaimlockInvincibility
                    },
                     new AnimInfo //PULL
                    {
                        BodyAnimation = JupiterAnimList.Pull,
                        BodyFlashAnimation = JupiterAnimList.Pull,
                        BodyHookAnimation = JupiterAnimList.Pull,
                        BodyHookFlashAnimation = JupiterAnimList.Pull,
                        HelmetAnimation = JupiterAnimList.PullInvincibility
                    },
                     new AnimInfo //PULL_SPIN
                    {
                        BodyAnimation = JupiterAnimList.Spin01,
                        BodyFlashAnimation = JupiterAnimList.Spin01,
                        BodyHookAnimation = JupiterAnimList.Spin01,
                        BodyHookFlashAnimation = JupiterAnimList.Spin01,
                    },
                     new AnimInfo //idle "start" anim
                    {
                        BodyAnimation = JupiterAnimList.IdlePutCloak,
                        BodyFlashAnimation = JupiterAnimList.IdlePutCloak,
                        BodyHookAnimation = JupiterAnimList.IdlePutCloak,
                        BodyHookFlashAnimation = JupiterAnimList.IdlePutCloak,
                    },
                     new AnimInfo //idle
                    {
                        BodyAnimation = JupiterAnimList.IdleWithCloak,
                        BodyFlashAnimation = JupiterAnimList.IdleWithCloak,
                        BodyHookAnimation = JupiterAnimList.IdleWithCloak,
                        BodyHookFlashAnimation = JupiterAnimList.IdleWithCloak,
                    },
                     new AnimInfo //idle "exit" anim
                    {
                        BodyAnimation = JupiterAnimList.IdleRemoveCloak,
                        BodyFlashAnimation = JupiterAnimList.IdleRemoveCloak,
                        BodyHookAnimation = JupiterAnimList.IdleRemoveCloak,
                        BodyHookFlashAnimation = JupiterAnimList.IdleRemoveCloak,
                    },
                     new AnimInfo //whistles anim
                    {
                        BodyAnimation = JupiterAnimList.Whistles01,
                        BodyFlashAnimation = JupiterAnimList.Whistles01,
                        BodyHookAnimation = JupiterAnimList.Whistles01,
                        BodyHookFlashAnimation = JupiterAnimList.Whistles01,
                    },
                     new AnimInfo //WALL_SLIDE_NO_ANCHOR
                    {
                        BodyAnimation = JupiterAnimList.WallslideNoanchor ,
                        BodyFlashAnimation = JupiterAnimList.WallslideNoanchorFlash,
                        BodyHookAnimation = JupiterAnimList.WallslideNoanchor  ,
                        BodyHookFlashAnimation =  JupiterAnimList.WallslideNoanchorFlash,
                        ArmAnimations = new ArmAnimInfo
                        {
                            NormalAnimation = JupiterAnimList.WallslideArm,
                            GunAnimation = JupiterAnimList.WallslideGun000,
                            HookAnimation = JupiterAnimList.WallslideHookhand000
                        },
                        HelmetAnimation = JupiterAnimList.WallslideInvincibility
                    },
                     new AnimInfo //WALL_PUSH_NO_ANCHOR
                    {
                        BodyAnimation = JupiterAnimList.WallpushNoanchor, 
                        BodyFlashAnimation = JupiterAnimList.WallpushNoanchor,
                        BodyHookAnimation = JupiterAnimList.WallpushNoanchor,
                        BodyHookFlashAnimation = JupiterAnimList.WallpushNoanchor,
                        HelmetAnimation = JupiterAnimList.WallpushInvincibility
                    },
                    new AnimInfo{ 
                        BodyAnimation = JupiterAnimList.IdleSurprise, 
                        BodyFlashAnimation = JupiterAnimList.IdleSurprise,
                        BodyHookAnimation = JupiterAnimList.IdleSurprise,
                        BodyHookFlashAnimation = JupiterAnimList.IdleSurprise},
                     new AnimInfo{ 
                        BodyAnimation = JupiterAnimList.IdleSurprise2, 
                        BodyFlashAnimation = JupiterAnimList.IdleSurprise2,
                        BodyHookAnimation = JupiterAnimList.IdleSurprise2,
                        BodyHookFlashAnimation = JupiterAnimList.IdleSurprise2},
                    new AnimInfo{ 
                        BodyAnimation = JupiterAnimList.IdleDisappointed, 
                        BodyFlashAnimation = JupiterAnimList.IdleDisappointed,
                        BodyHookAnimation = JupiterAnimList.IdleDisappointed,
                        BodyHookFlashAnimation = JupiterAnimList.IdleDisappointed},
                    
                    new AnimInfo
                    {
                        //Running Backward
                        BodyAnimation= JupiterAnimList.RunbackwardBody,
                        BodyFlashAnimation = JupiterAnimList.RunbackwardBodyFlash,
                        BodyHookAnimation = JupiterAnimList.RunbackwardBodyWithanchor,
                        BodyHookFlashAnimation =JupiterAnimList.RunbackwardBodyWithanchorflash,
                        ArmAnimations = new ArmAnimInfo{
                            NormalAnimation = JupiterAnimList.RunbackwardArm,
                            GunAnimation = JupiterAnimList.RunbackwardGun000,
                            HookAnimation = JupiterAnimList.RunbackwardHookhand000
                        },
                        HelmetAnimation = JupiterAnimList.RunbackwardBodyInvincibility,
                        CapeAnimation = JupiterAnimList.RunbackwardBodyCape,
                    }
                };
        }
    }
}
