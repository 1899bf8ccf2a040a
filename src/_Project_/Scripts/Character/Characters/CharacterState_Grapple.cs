/*
 * Starts the kill sequence when an enemy reaches the player. The enemy halts and picks an attack
 * variant, and death-hint flags are recorded on GameManager. The matching kill sound plays, every
 * other present enemy is made to disappear, and the player's grapple and arm kill animation start.
 * The one variant value feeds the enemy animator, the kill-sound arrays and the player's arm
 * animator, so it must be a valid index into each array. Entry falls back to IDLE when the player
 * is already grappled or dead, and updates return to IDLE once the player dies.
 */
using UnityEngine;

public class CharacterState_Grapple : CharacterStateBase
{
    /// <summary>
    /// Variants 0 and 1 are the ones drawn when a higher variant is not allowed; Random.Range
    /// excludes its upper bound.
    /// </summary>
    const int NUM_SAFE_DEATHS = 2;
    /// <summary>
    /// The TIMOTHY variant that also brings THOMAS in as a helper.
    /// </summary>
    const int DUO_DEATH = 3;
    const int TOM_DEATH_BLUR_SCALE = 25;

    public override void OnEnter()
    {
        if(mPlayer.CurrentState == Player.PlayerState.INGRAPPLE || mPlayer.CurrentState == Player.PlayerState.DEAD)
        {
            mEnemy.SetCharacterState(CharacterStates.IDLE);
            return;
        }
        mEnemy.HasBeenSpotted = true;

        mNavMeshAgent.SetDestination(mEnemy.transform.position);
        mNavMeshAgent.Warp(mEnemy.transform.position);

        // Drawn from 0 to mAttackVariants - 1.
        int attackVariant = Random.Range(0, mEnemy.mAttackVariants);

        // Variants above 2 are redrawn: from 0 or 1 when the player is inside the shack or bus, or
        // from the full range otherwise, so a high variant can still come back outside those
        // places.
        if (attackVariant > NUM_SAFE_DEATHS)
        {
            if (EventManager.Instance.IsLocationOccupied(EventLocationType.INSIDESHACK) || EventManager.Instance.IsLocationOccupied(EventLocationType.INSIDEBUS))
            {
                attackVariant = Random.Range(0, NUM_SAFE_DEATHS);
            }
            else {
                attackVariant = Random.Range(0, mEnemy.mAttackVariants);
            }
        }

        if (mEnemy.EnemyID == Enemy.EENEMYID.CALEB)
        {
            mEnemy.SetLight(true);
        }

        // Flags are OR-ed in, so several hints can be set at once.
        if (EventManager.Instance.IsLocationOccupied(EventLocationType.INSIDEBUS) || EventManager.Instance.IsLocationOccupied(EventLocationType.INSIDESHACK))
        {
            GameManager.Instance.mDeathHintFlags = GameManager.Instance.mDeathHintFlags | DeathHintText.HINTFLAGS.INSIDEAREA;
        }
        if(mPlayer.MatchCount <= 0)
        {
            GameManager.Instance.mDeathHintFlags = GameManager.Instance.mDeathHintFlags | DeathHintText.HINTFLAGS.MATCH;
        }
        if(mPlayer.GetComponent<PlayerController>().IsOutOfStamina)
        {
            GameManager.Instance.mDeathHintFlags = GameManager.Instance.mDeathHintFlags | DeathHintText.HINTFLAGS.STAMINA;
        }
        // Holding a candle shrinks its flame; not holding one adds the CANDLE hint.
        if (mPlayer.EquippedCandle != null)
        {
            mPlayer.EquippedCandle.SetCandleState(Candle.CandleState.FLAME_SHRINK);
        }
        else
        {
            GameManager.Instance.mDeathHintFlags = GameManager.Instance.mDeathHintFlags | DeathHintText.HINTFLAGS.CANDLE;
        }

        // When TIMOTHY draws 3, THOMAS is spawned, made visible, and placed at TIMOTHY's position
        // and rotation to play KillAssist. This needs the unlocked level to be at least 3, or, in
        // the prequel level, both enemies to be present; otherwise the variant falls back to 0 or
        // 1.
        if (mEnemy.EnemyID == Enemy.EENEMYID.TIMOTHY && attackVariant == DUO_DEATH)
        {
            Enemy thomas = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.THOMAS);
            //if(level 3 is unlocked || (in prequel level && timothy is present && thomas is present))
            if (SaveGameController.Instance.GetLevelUnlocked() >= 3 ||
                (GameManager.Instance.IsPrequellevel && mEnemy.IsPresent && thomas.IsPresent))
            {
                thomas.IsPresent = true;
                thomas.Spawn();
                thomas.SetCharacterState(CharacterStates.IDLE);
                thomas.SetVisible(true);
                thomas.SetOpaque();
                thomas.NavAgent.Warp(mEnemy.transform.position);
                thomas.transform.rotation = mEnemy.transform.rotation;
                thomas.Animator.SetTrigger("KillAssist");
            }
            else
            {
                attackVariant = Random.Range(0, NUM_SAFE_DEATHS);
            }

        }

        mEnemy.Animator.SetInteger("AttackVariant", attackVariant);
        mEnemy.Animator.SetBool("IsGrappling", true);

        switch (mEnemy.EnemyID)
        {
            case Enemy.EENEMYID.TIMOTHY:
                GameManager.Instance.mDeathHintFlags = GameManager.Instance.mDeathHintFlags | DeathHintText.HINTFLAGS.TIM;
                // TIMOTHY, BENNY and CALEB play their clip directly, while THOMAS and LILLIAN skip
                // variants whose clip slot is empty.
                SoundManager.Instance.PlayClip(SoundBank.Instance.mTimothyKill[attackVariant], 0.5f);
                break;
            case Enemy.EENEMYID.THOMAS:
                GameManager.Instance.mDeathHintFlags = GameManager.Instance.mDeathHintFlags | DeathHintText.HINTFLAGS.TOM;
                if (SoundBank.Instance.mThomasKill[attackVariant] != null)
                {
                    SoundManager.Instance.PlayClip(SoundBank.Instance.mThomasKill[attackVariant], 0.5f);
                }
                if (mEnemy.AnimationTwitch != null)
                {
                    mEnemy.AnimationTwitch.EnableTwitching(true, true, TOM_DEATH_BLUR_SCALE);
                }
                break;
            case Enemy.EENEMYID.LILLIAN:
                GameManager.Instance.mDeathHintFlags = GameManager.Instance.mDeathHintFlags | DeathHintText.HINTFLAGS.LILLIAN;
                if (SoundBank.Instance.mLillianKill[attackVariant] != null)
                {
                    SoundManager.Instance.PlayClip(SoundBank.Instance.mLillianKill[attackVariant], 0.5f);
                }
                break;
            case Enemy.EENEMYID.BENNY:
                GameManager.Instance.mDeathHintFlags = GameManager.Instance.mDeathHintFlags | DeathHintText.HINTFLAGS.BENNY;
                SoundManager.Instance.PlayClip(SoundBank.Instance.mBennyKill[attackVariant], 0.5f);
                break;
            case Enemy.EENEMYID.CALEB:
                GameManager.Instance.mDeathHintFlags = GameManager.Instance.mDeathHintFlags | DeathHintText.HINTFLAGS.CALEB;
                SoundManager.Instance.PlayClip(SoundBank.Instance.mCalebKill[attackVariant], 0.5f);
                break;
        }

        // Plain assignment rather than OR: when IsHideNSeekEvent is set, HIDENSEEK replaces every
        // hint set above.
        if(EventManager.Instance.IsHideNSeekEvent)
        {
            GameManager.Instance.mDeathHintFlags = DeathHintText.HINTFLAGS.HIDENSEEK;
        }

        //Make every other present enemy disappear
        for (int i = 0; i < EnemyManager.Instance.GetEnemies().Length; ++i)
        {
            Enemy enemy = EnemyManager.Instance.GetEnemies()[i];
            if ((enemy.EnemyID != mEnemy.EnemyID) && (enemy.CurrentState != CharacterStates.INVALID && enemy.CurrentState != CharacterStates.INACTIVE && enemy.IsPresent ))
            {
                enemy.SetCharacterState(CharacterStates.DISAPPEAR);
            }
        }

        // The player-side grapple and arm-animator parameters are set last, once the variant is
        // final.
        mPlayer.StartGrapple(mEnemy);
        mPlayer.mArmAnimator.SetInteger("Killer", (int)mEnemy.EnemyID);
        mPlayer.mArmAnimator.SetInteger("KillVariant", attackVariant);
        mPlayer.mArmAnimator.SetTrigger("Kill");
        
    }

    public override void OnUpdate(float timestep)
    {
        if (mEnemy.EnemyID == Enemy.EENEMYID.THOMAS)
        {
            ScreenEffects.Instance.ActivateGlitch(0.5f);
        }

        if(mPlayer.CurrentState == Player.PlayerState.DEAD)
        {
            mEnemy.SetCharacterState(CharacterStates.IDLE);
        }
    }

    public override void OnLeave()
    {
        mEnemy.Animator.SetBool("IsGrappling", false);        
    }
}
