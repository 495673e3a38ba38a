/*
 * Plays a two-step mini dog animation driven by FusionState. PlayFusionScene copies animation
 * names from the prefab chosen by MyGameScene.FusionDogIdx and launches the body (state 1), while
 * PlayFusionBreakScene throws it the other way (state 2). Update checks the position each frame
 * and, once the end condition holds, resets the state to 0 and calls the matching finish method.
 * PlayFusionScene must run first, since it is the only place that caches MyTrans, MyRigidBody,
 * MyAnim and the animation names.
 */
using UnityEngine;

public class MiniDogFusion : MonoBehaviour 
{
    public GameScript MyGameScene;            // GameScript

    private Transform  MyTrans;
    private Rigidbody2D MyRigidBody;
    private tk2dSpriteAnimator MyAnim;

    /// <summary>
    /// 0 is idle, 1 is the fusion flight and 2 is the break fall; Update clears it before calling a
    /// finish method, so each finish method runs once.
    /// </summary>
    public int FusionState = 0;

    // Data
    public string AnimName_MiniDogMove;
    public string AnimName_MiniDogDie_0;
    public string AnimName_MiniDogDie_1;

    void Update()
    {
        if( MyTrans != null ) {
            if( FusionState == 1 ) {        // Fusion
                // The launch velocity has a negative x, so the fusion ends once the mini dog has
                // travelled left past the dog's x position.
                if( MyGameScene.DogPos.x > MyTrans.position.x ) {
                    FusionState = 0;
                    PlayFusionSceneFinished();
                }
            }
            else if( FusionState == 2 ) {   // Break
                if( MyRigidBody != null ) {
                    // The break starts at velocity (400, 200) with gravity 4, so the body rises
                    // briefly and ends once it drops below y 173.
                    if( MyTrans.position.y < 173 ) {
                        FusionState = 0;
                        PlayFusionBreakSceneFinished();
                    }
                }
            }
        }
    }

    public void PlayFusionScene()
    {
        GetComponent<Effect_Shade>().Init();
        MyTrans = transform;
        MyRigidBody = GetComponent<Rigidbody2D>();
        MyAnim = GetComponent<tk2dSpriteAnimator>();
        gameObject.SetActive(true);

        GameObject Go = MyGameScene.MyPrefabData.MiniDogList[MyGameScene.FusionDogIdx];
        MiniDog MyMiniDog = Go.GetComponent<MiniDog>();
        AnimName_MiniDogMove    = MyMiniDog.AnimMove;
        AnimName_MiniDogDie_0   = MyMiniDog.AnimDie_0;
        AnimName_MiniDogDie_1   = MyMiniDog.AnimDie_1;

        if( MyAnim != null ) {
            MyAnim.Play(AnimName_MiniDogMove);
        }

        if (MyRigidBody != null) {
            MyRigidBody.gravityScale = 4;

            MyRigidBody.velocity = new Vector2(-255, 550);
        }

        FusionState = 1;
    }

    void PlayFusionSceneFinished()
    {
        MyGameScene.PlaySfx( 39, 0, 0,1,1 );
        MyGameScene.PlayEffect(12, MyGameScene.DogPos, Vector3.zero, null, 2,     Random.Range(0,359) );
        gameObject.SetActive(false);
        MyGameScene.PlayFusionSceneFinished();
    }

    public void PlayFusionBreakScene()
    {
        // An index of -1 means there is no fused mini dog, so nothing plays.
        if( MyGameScene.FusionDogIdx != -1 ) {
            MyGameScene.PlaySfx( 40, 0, 0,1,1 );
            FusionState = 2;
            if( MyAnim != null ) {  MyAnim.Play(AnimName_MiniDogDie_0);  }
            gameObject.SetActive(true);
            if ( MyRigidBody != null ) {
                MyRigidBody.gravityScale = 4;
                MyRigidBody.velocity = new Vector2(400, 200);
            }
            MyGameScene.PlayEffect((int)EFFECT.effect_4_fusionBreak, MyGameScene.DogPos, Vector3.zero, null, 0.66f, Random.Range(0,359) );
        }
    }

    void PlayFusionBreakSceneFinished()
    {
        if( MyRigidBody != null ) {
            if( MyAnim != null ) {  MyAnim.Play(AnimName_MiniDogDie_1);  }
            // Zeroing gravity and velocity leaves the mini dog resting where it crossed y 173, and
            // the object stays active.
            MyRigidBody.gravityScale = 0;
            MyRigidBody.velocity = new Vector2(0, 0);
        }
    }

}
