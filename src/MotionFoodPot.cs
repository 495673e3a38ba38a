/*
 * A pot that throws a randomly chosen unlocked food at the dog. Init rebuilds FoodList from stored
 * flags: Lucky gets foods 0–4, Lack gets 5–9, and bTest unlocks all of them. OnMouseDown stores
 * the food's 0–4 slot in PlayingMotionIdx and fires Proj with the matching BadProjList prefab.
 * Update watches for the projectile to pass the dog and then plays that slot's motion. bPlay makes
 * the arrival handling run once per throw.
 */
using UnityEngine;
using System.Collections.Generic;

public class MotionFoodPot : Motion
{
    public GameObject Proj;
    public Vector3 ProjVelocity;

    private Rigidbody2D ProjRigidBody2D;

    private List<int> FoodList;
    private int CachedDogIdx;

    public override void Init(int DogIdx, bool bChangedDog = false, bool bTest = false)
    {
        DogData = Dog.GetComponent<MainDog>();

        if(FoodList == null)
        {
            FoodList = new List<int>();
        }
        // The list is rebuilt on each call, and the dog type is cached so OnMouseDown can map
        // foods back to slots.
        FoodList.Clear();
        CachedDogIdx = DogIdx;

        if (DogIdx == (int)GameData.DogType.Lucky)
        {
			if (bTest || SecurityPlayerPrefs.GetInt("dkfflaahtus0", 0) != 0) FoodList.Add(0);
			if (bTest || SecurityPlayerPrefs.GetInt("dkfflaahtus1", 0) != 0) FoodList.Add(1);
			if (bTest || SecurityPlayerPrefs.GetInt("dkfflaahtus2", 0) != 0) FoodList.Add(2);
			if (bTest || SecurityPlayerPrefs.GetInt("dkfflaahtus3", 0) != 0) FoodList.Add(3);
			if (bTest || SecurityPlayerPrefs.GetInt("dkfflaahtus4", 0) != 0) FoodList.Add(4);
        }
        else if (DogIdx == (int)GameData.DogType.Lack)
        {
			if (bTest || SecurityPlayerPrefs.GetInt("MotionAlramLack0", 0) != 0) FoodList.Add(0 + 5);
			if (bTest || SecurityPlayerPrefs.GetInt("MotionAlramLack1", 0) != 0) FoodList.Add(1 + 5);
			if (bTest || SecurityPlayerPrefs.GetInt("MotionAlramLack2", 0) != 0) FoodList.Add(2 + 5);
			if (bTest || SecurityPlayerPrefs.GetInt("MotionAlramLack3", 0) != 0) FoodList.Add(3 + 5);
			if (bTest || SecurityPlayerPrefs.GetInt("MotionAlramLack4", 0) != 0) FoodList.Add(4 + 5);
        }
        CheckGem();
        if (bChangedDog == false) return;

        // The pot is shown only when at least one food is unlocked, and visibility changes only
        // when the dog has changed.
        gameObject.SetActive(FoodList.Count > 0);
        Proj.SetActive(false);
        LandElapsedTime = 0f;
        Phase = 0;
    }

    void OnMouseDown()
    {
        if (UICamera.isOverUI) return;
        if (Dog != null && Proj != null && DogData != null)
        {
            if (DogData.PlayingMotionIdx == -1 && DogData.IsUIWindowActivated() == false)
            {
                GiveGem();
                bPlay = false;

                // The integer Random.Range excludes its upper bound, so with 3 foods the index is
                // 0, 1 or 2.
                int Rand = Random.Range(0, FoodList.Count);
                if (CachedDogIdx == (int)GameData.DogType.Lucky)
                {
                    DogData.PlayingMotionIdx = FoodList[Rand];
                }
                else if (CachedDogIdx == (int)GameData.DogType.Lack)
                {
                    // Lack's foods are stored with an offset of 5. Example: food 7 plays slot 2
                    // but fires BadProjList[7].
                    DogData.PlayingMotionIdx = FoodList[Rand] - 5;
                }

                Proj.GetComponent<Projectile>().Init(null, transform.position + Vector3.up * 40f, ProjVelocity, DogData.MyFieldScene.MyPrefabData.BadProjList[FoodList[Rand]]);
                ProjRigidBody2D = Proj.GetComponent<Rigidbody2D>();
                ProjRigidBody2D.gravityScale = 2f;

				DogData.MyFieldScene.PlaySfx(31, 0f, 0f, 1f, 1f);
                DogData.MyFieldScene.PlayEffect(4, transform.position, Vector3.zero, null, 0.3f, Random.Range(0, 359));
            }
        }
    }

    void Update()
    {
        // The 0–4 range matches the slot values this pot assigns. ProjRigidBody2D stays null until
        // the first throw.
        if (bPlay == false && DogData != null && ProjRigidBody2D != null && DogData.PlayingMotionIdx >= 0 && DogData.PlayingMotionIdx <= 4)    // 발사대
        {
            // Arrival means the projectile's x has passed dog x + 30, so it is expected to travel
            // leftward toward the dog.
            if (Proj.transform.position.x < Dog.transform.position.x + 30f)
            {
                bPlay = true;
                // Only dog 0 with food 1 bounces the projectile back with HitWall. Every other case
                // just hides it.
                if (CachedDogIdx == (int)GameData.DogType.Lucky && DogData.PlayingMotionIdx == 1)
                {
                    Proj.GetComponent<Projectile>().HitWall();
                }
                else
                {
                    Proj.SetActive(false);
                }
                // The dog's motion for the chosen slot plays after the projectile is hidden or
                // bounced.
                DogData.PlayMotion(DogData.PlayingMotionIdx, 2);
            }
        }
    }
}
