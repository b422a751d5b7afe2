/*
 * Runs a sleeping beast. It stays in the Sleep animation until the player's agent moves at speed 4
 * or more within 20 units, or until it is hurt, and then it attacks. While it is not attacking, it
 * plays two Garden narration lines, each at most once, as the player comes within 35 and then 25
 * units.
 */
using UnityEngine;

public class Zulu : EnemyBase
{
    public GameObject mesh;

    public Animator zuluAnimator;

    private AudioSource moveSound;

    bool phrasePlayedSleep;
    bool phrasePlayedQuite;
    public override void Awake()
    {
        base.Awake();
        

    }
    public override void Start()
    {
        base.Start();
       

        
    }

    public override void Update()
    {
        base.Update();    
        

        float distance = Vector3.Distance(this.gameObject.transform.position, Player.Instance.transform.position);
       
        // For example, a player walking at speed 3 from 10 units away does not wake it, while one
        // running at speed 4 from 18 units away does.
        if ((Player.Instance.GetAgent().speed >= 4 && distance <= 20) || IsBeingDamaged)
        {
            AttackPlayer();
            this.animator.SetBool("Sleep", false);
        }
        else
        {
            //sleep state
            this.animator.SetBool("Sleep", true);
        }
        if (!IsAttacking && IsAlive)
        {
            SleepingPhrase(distance);
        }
       
    }

    void SleepingPhrase(float distanceToZulu)
    {
        if (distanceToZulu <= 35 && !phrasePlayedSleep)
        {
            Garden garden = Player.Instance.GetCurrentScene as Garden;
            garden.PlayNarration("ThatBeastIsSleeping");
            phrasePlayedSleep = true;
        }
        // Sleep has already been set earlier in this frame, so this line plays only if the beast
        // is still asleep when the player comes within 25 units.
        if (distanceToZulu <= 25 && this.animator.GetBool("Sleep") && !phrasePlayedQuite)
        {
            Garden garden = Player.Instance.GetCurrentScene as Garden;
            garden.PlayNarration("IShouldntWakeHimUp");
            phrasePlayedQuite = true;
        }
    }

    public override void Die(Vector3 fromPosition)
    {
        //remove small bug in IK rot
        LeanTween.moveLocalY(this.mesh, 0.5f, 0.75f);

        base.Die(fromPosition);

    }

    public override void GetHit(Vector3 fromPosition, int damage)
    {
        
        base.GetHit(fromPosition, damage);
        
    }

    //for save && load actions

    public override void LoadState()
    {
        base.LoadState();
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        // Adds no fields of its own and saves what the base collected under ObjectID.
        GameState.SaveState(this.ObjectID, this.currentState);
    }
}
