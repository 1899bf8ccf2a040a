/*
 * Reveals the enemy where it stands, with light, a taunt, the Spawn animation and a portal effect.
 * It then waits until the player is in sight within 6 units, and sends Lillian or Caleb into a
 * leap and Thomas into a dash.
 */
using UnityEngine;

public class CharacterState_Popup : CharacterStateBase {

    public override void OnEnter()
    {
        base.OnEnter();
        mStateTimer = 0;
        // The agent is only stopped while it sits on the NavMesh.
        if(mNavMeshAgent.isOnNavMesh)
        {
            mNavMeshAgent.Stop();
        }
        mEnemy.SetVisible(true);
        mEnemy.SetLight(true);
        mEnemy.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.TAUNT, true);
        mEnemy.Animator.SetTrigger("Spawn");

        // Spawn prefab at our location!
        GameObject popupEffect = Instantiate(Resources.Load("Prefabs/FX/portalEffect")) as GameObject;
        // The effect is placed half a unit above the enemy's position.
        popupEffect.transform.position = new Vector3(mEnemy.transform.position.x,
            mEnemy.transform.position.y,
            mEnemy.transform.position.z) + new Vector3(0, 0.5f, 0);
    }

    public override void OnUpdate(float timestep)
    {
        base.OnUpdate(timestep);
        if(Vector3.Distance(mPlayer.transform.position, mEnemy.transform.position) < 6.0f &&
            mEnemy.HasLineOfSightToPlayer())
        {
            switch (mEnemy.EnemyID)
            {
                case Enemy.EENEMYID.LILLIAN:
                case Enemy.EENEMYID.CALEB:
                    mEnemy.SetCharacterState(CharacterStates.LEAP);
                    break;
                case Enemy.EENEMYID.THOMAS:
                    mEnemy.SetCharacterState(CharacterStates.DASH);
                    break;
                // Any other enemy ID stays in this state however close the player gets.
                default:
                    break;
            }

        }

    }

    public override void OnLeave()
    {
        
    }


}
