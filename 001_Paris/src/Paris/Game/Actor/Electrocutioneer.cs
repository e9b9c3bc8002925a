/*
 * Drives an enemy that turns to face its target and, two seconds after entering Idle, fires
 * electric bullets in two volleys of four that together cover eight directions. Idle picks Turn or
 * Electrocute. Electrocute steps through animations 0, 1 and 2 by index, firing only while
 * animation 1 plays, then returns to Idle. On death it drops two electrode items, and Init
 * reserves eight bullets and two electrodes to match.
 */
using Paris.Engine;
using Paris.System.FSM;
using Paris.Damage;
using Paris.Game.Actor.Projectiles;
using Paris.Game.Data;
using Microsoft.Xna.Framework;
using Paris.Engine.Scene;
using Paris.Game.Actor.Objects;

namespace Paris.Game.Actor
{
    public class Electrocutioneer : Enemy
    {
        public enum ElectrocutioneerStates
        {
            Electrocute = (int)EnemyStates.Count,
            Turn,

            Count,
            Custom = Count
        };

        public Electrocutioneer()
        {
            viewDistance.Width = 1000;
            viewDistance.Height = 800;
            viewDistance.X = -500;
            viewDistance.Y = -400;
        }

        /// <summary>
        /// Idle waits longer than ELECTROCUTE_DELAY seconds before attacking; in the attack, each
        /// volley waits longer than ELECTROCUTE_DURATION seconds after the previous shot.
        /// </summary>
        const float ELECTROCUTE_DELAY = 2;
        const float ELECTROCUTE_DURATION = .5F;

        const int BULLET_COUNT = 8;

        float mTimer;

        int mBulletCount;

        /// <summary>
        /// Muzzle offset for bullets, also used with X mirrored to place the two electrodes dropped
        /// on death.
        /// </summary>
        readonly Vector3 ELECTRO_BULLET_OFFSET = new Vector3(-3, -15, 0);

        public override void Init()
        {
            base.Init();

            UpdateViewZone(ViewDistance);
            GameObjectPoolManager.Singleton.AddPool("Bullets\\ElectroBullet", BULLET_COUNT);
            EnemyItem.Allocate(EnemyItem.Types.Electrode, 2);
        }

        protected override void AddStates()
        {
            base.AddStates();

            fsm.AddState(new FSM.State(StateElectrocute));
            fsm.AddState(new FSM.State(StateTurn));
        }

        /// <summary>
        /// mTimer restarts on every entry to Idle, including the return from Turn, so a turn delays
        /// the attack by a full ELECTROCUTE_DELAY. Facing is checked first, so Electrocute is only
        /// entered while facing the target.
        /// </summary>
        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);

            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    Animator.CurrentAnimation = (int)AnimationData.ElectrocutionerAnimList.Idle;
                    mTimer = 0;
                    break;
                case FSM.StateStep.Update:
                    mTimer += deltaTime;

                    if (UpdateTarget(true))
                    {
                        if (IsFacingRight != IsTargetOnRight())
                        {
                            fsm.ChangeState((int)ElectrocutioneerStates.Turn);
                        }
                        else if (mTimer > ELECTROCUTE_DELAY)
                        {
                            fsm.ChangeState((int)ElectrocutioneerStates.Electrocute);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Entry resets the shot timer and count and plays animation 0; when that ends the index is
        /// bumped to 1.
        /// </summary>
        public void StateElectrocute(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    Animator.CurrentAnimation = 0;
                    mTimer = 0;
                    mBulletCount = 0;
                    break;
                case FSM.StateStep.Update:
                    // While animation 1 plays, a volley fires each time mTimer exceeds
                    // ELECTROCUTE_DURATION. Only non-null bullets are counted and reset the timer,
                    // so if none come back the volley is retried on the next update. Once eight
                    // are counted animation 2 plays, and its end returns to Idle.
                    if (Animator.CurrentAnimation == 1)
                    {
                        mTimer += deltaTime;

                        if (mTimer > ELECTROCUTE_DURATION)
                        {
                            if (mBulletCount >= BULLET_COUNT)
                            {
                                Animator.CurrentAnimation = 2;
                            }
                            else
                            {
                                // Direction index is i*2, plus one once any bullet has been
                                // counted: the first volley takes 0, 2, 4, 6 and the next 1, 3, 5,
                                // 7.
                                bool offset = (mBulletCount != 0);

                                //  8 bullets are fired, with the bullets being fired in the 8 different possible directions in a circle.
                                for (int i = 0; i < 4; i++)
                                {
                                    ElectroBullet bullet = Shoot(ELECTRO_BULLET_OFFSET, Vector3.Zero, ProjectileSettingType.Electrocutioneer) as ElectroBullet;

                                    if (bullet != null)
                                    {
                                        bullet.Direction = (ElectroBullet.Directions)((i * 2) + (offset ? 1 : 0));
                                        ++mBulletCount;
                                        mTimer = 0;
                                    }
                                }
                            }
                        }
                    }
                    else if (Animator.Finished)
                    {
                        if (Animator.CurrentAnimation == 0)
                        {
                            Animator.CurrentAnimation += 1;
                        }
                        else if (Animator.CurrentAnimation == 2)
                        {
                            fsm.ChangeState((int)States.Idle);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// The sprite is flipped only on exit, after the turn animation has played from the old
        /// facing.
        /// </summary>
        public void StateTurn(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    Animator.CurrentAnimation = (int)AnimationData.ElectrocutionerAnimList.Turn;
                    break;
                case FSM.StateStep.Update:
                    
                    if (Animator.Finished)
                    {
                        fsm.ChangeState((int)States.Idle);
                    }
                    break;
                case FSM.StateStep.Exit:
                    Animator.HorizontalFlipped = !Animator.HorizontalFlipped;
                    break;
            }
        }

        /// <summary>
        /// Two electrodes spawn at the muzzle offset and its X-mirrored twin with opposite flags,
        /// using the two allocated in Init.
        /// </summary>
        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);

            if( stateStep == FSM.StateStep.Enter )
            {
                EnemyItem.Spawn(EnemyItem.Types.Electrode, Position + ELECTRO_BULLET_OFFSET, false);
                EnemyItem.Spawn(EnemyItem.Types.Electrode, Position + ParisMath.InvertX(ELECTRO_BULLET_OFFSET), true);
                Animator.CurrentAnimation = (int)AnimationData.ElectrocutionerAnimList.Die;
            }
        }
    }
}
