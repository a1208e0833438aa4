/*
 * Drives a non-player character through a route of Point components, using a NavMeshAgent and the
 * Animator's integer "State" parameter, once Constants.BeginPressed is set. If enemyTarget is set,
 * then after AttackAfterTime the character closes on that victim, freezes it, plays random attack
 * states until HitEnemyTime, then a single finishing blow. MouseLook.PlayerFire events swap the
 * last waypoint for ShootPoint or PanicPoint, and in shoot mode the fire coroutine deals
 * shootDamage once per second. Update, setDest, switchState and the turning coroutines share
 * counter, TCount, index, NextPoint and DestSet, and OnGUI draws a screen-edge arrow toward the
 * character.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PrisonerBehaviour : MonoBehaviour {

    #region Variables
    public const string  PointerTargetTag = "PointerTargetTag";
    /// <summary>
    /// Distance in world units below which Update treats a waypoint or the victim as reached.
    /// </summary>
    float distThreshold = 5f;
    public bool loop = true;
    
    public AudioSource fireSound;
    public bool IsVehicleEnemy;
    public bool IsBoss;
    public GameObject TargetGO;
    public Point PanicPoint;

    /// <summary>
    /// Filled from TargetGO's children in Start; Panic overwrites the last slot with ShootPoint or
    /// PanicPoint.
    /// </summary>
    Point[] TargetPoints;

    Transform currentTarget;
    /// <summary>
    /// Seconds spent at the current point; Update moves on once it reaches TCount, and every
    /// animation branch and turning loop resets it to 0 so the stay time counts from when they
    /// finish.
    /// </summary>
    float counter;
    float TCount;

    /// <summary>
    /// Grows every frame after start; the attack on enemyTarget begins only once it exceeds
    /// AttackAfterTime.
    /// </summary>
    float AttackDelayTimer;
    /// <summary>
    /// Accumulates only while within distThreshold of the victim; it decides between attack
    /// animations and FinalBlow.
    /// </summary>
    float HittingTimer;
    float WalkSpeed;

    public Animator animator;

    NavMeshAgent agent;
    int index;

    public Transform enemyTarget;
    public float AttackAfterTime;
    public float HitEnemyTime;
    MouseLook mouseLookScript;
    PrisonerBehaviour enemyPB;

    /// <summary>
    /// Collider defaults saved in Start so setDest can undo the smaller collider used for SNEAK.
    /// </summary>
    float DefColliderPosZ;
    float DefColliderRadius;

    CapsuleCollider collider;
    
    public GameObject MuzzleFlash;
    Vector3 MuzzleScale;
    Transform _PointerTarget;
    EnemyScript _enemyScript;
    public bool canShoot;
    public bool ShootMode;
    public bool isShooting;
    public Transform ShootingTarget;
    public Point ShootPoint;
    public float shootDamage = 1;
    public GameObject BulletTrail;
    RaycastHit hit;
    PlayerScript playerScript;
    #endregion

    /// <summary>
    /// Runs as a coroutine: it caches components and the first waypoint, then polls every 0.1 s
    /// until BeginPressed. Update checks the same flag itself, so the loop only delays the end of
    /// Start.
    /// </summary>
    IEnumerator Start () {
        
        Radial = 375f * Screen.width / 800f;
        _enemyScript = GetComponent<EnemyScript>();
        playerScript = FindObjectOfType<PlayerScript>();
		if(MuzzleFlash != null)
			MuzzleScale = MuzzleFlash.transform.localScale;

        // The child is looked up by the name held in PointerTargetTag; OnGUI draws nothing when it
        // is not found.
        _PointerTarget = transform.FindChild(PointerTargetTag);
        _Enemy     = GetComponent<EnemyScript>();
        mouseLookScript = FindObjectOfType<MouseLook>();
        
        // Vehicle enemies get no waypoints and no agent, so TargetPoints and agent stay null for
        // them.
        if(IsVehicleEnemy == false)
        {
            TargetPoints = TargetGO.GetComponentsInChildren<Point>();
            agent = GetComponent<NavMeshAgent>();    
        }

        animator = GetComponentInChildren<Animator>();
        animator.SetInteger("State", 1);
        
        if(IsVehicleEnemy == false)
        {
            WalkSpeed = agent.speed;
            // index starts at 0, so the first Point child is the first destination; with no Point
            // children this indexing throws.
            currentTarget = TargetPoints[index].transform;

            // counter equals TCount here, so the first active Update already passes counter >=
            // TCount and heads out without waiting.
            counter = TCount = TargetPoints[index].stayTime;    
        }
        
        collider = GetComponent<CapsuleCollider>();
        DefColliderPosZ = collider.center.z;
        DefColliderRadius = collider.radius;

        // The victim's Animator and PrisonerBehaviour are cached for stopTargetMovement, which
        // freezes it.
        if(enemyTarget)
        {
            enemyAnimator = enemyTarget.GetComponentInChildren<Animator>();
            enemyPB = enemyTarget.GetComponent<PrisonerBehaviour>();
        }

        while (Constants.BeginPressed == false)
        {
            yield return new WaitForSeconds(0.1f);
        }
    }

    void OnEnable() {
        if(IsVehicleEnemy == false)
            MouseLook.PlayerFire += Panic;
        else
            MouseLook.PlayerFire += PanicInVehicle;
    }
    
    void OnDisable() {
        if(IsVehicleEnemy == false)
            MouseLook.PlayerFire -= Panic;
        else
            MouseLook.PlayerFire -= PanicInVehicle;
    }

    bool scared;
    Animator enemyAnimator;
    NavMeshAgent enemyAgent;
    
    void StartLookAtTarget()
    {
        StartCoroutine("LookAtTarget");
    }

    void Update () {
        
        // Before start and for vehicle enemies Update only schedules StartLookAtTarget one second
        // ahead, and it does so on every frame that ShootMode and canShoot hold.
        if(Constants.BeginPressed == false || IsVehicleEnemy)
        {
            if(ShootMode && canShoot)
            {
                Invoke("StartLookAtTarget", 1f);
            }
            return;
        }

        AttackDelayTimer += Time.deltaTime;
        counter += Time.deltaTime;
        
        // Ends firing once this character's own health falls below zero.
        if(_enemyScript.currentHealth < 0)
        {
            StopCoroutine("fire");
        }

        // Attack branch; counter is held at 0 so the waypoint route stays paused while attacking.
        if(enemyTarget != null && AttackDelayTimer > AttackAfterTime)
        {
            counter = 0;
            currentTarget = enemyTarget;
            // Still far away: the victim is turned to face this character, frozen on the first
            // frame only (scared), and this character paths toward it.
            if(Vector3.Distance(transform.position, currentTarget.position) > distThreshold) 
            {
                StartCoroutine("FaceAttacker");    
                if(scared == false)
                {
                    stopTargetMovement();
                    scared = true;
                }
                setDest();
            }
            else {
                
                // In range. Example: with HitEnemyTime 3, about three seconds of frames each pick
                // a new random attack state, then FinalBlow runs once because it sets killed.
                mouseLookScript.TriggerPanic();
                HittingTimer += Time.deltaTime;
                if(HittingTimer < HitEnemyTime)
                {
                    SwitchAttackingState();
                }
                else {
                    if(killed == false)
                        FinalBlow();
                }
                
            }
            
        }
        else {
            // Patrol branch, entered only after the current point's stay time has run out.
            if(counter >= TCount)
            {
                currentTarget = TargetPoints[index].transform;
                if(Vector3.Distance(transform.position, currentTarget.position) > distThreshold)
                {
                    // DestSet keeps SetDestination from being issued every frame of the walk; it
                    // is cleared on arrival.
                    if(!DestSet)
                        setDest();
                }
                else {
                    switchState();
                    
                    // With 4 points and loop set, index runs 0,1,2,3,0; without loop it stays at
                    // 3, so the last point is re-entered each time its stayTime passes.
                    if(loop)
                        index = (index + 1) % TargetPoints.Length;
                    else
                    {
                        if(index < TargetPoints.Length-1)
                            index++;
                    }
                    DestSet = false;
                }
            }
        }
        
    }

    /// <summary>
    /// While isShooting holds and the game is not over, shows the muzzle effect and then deals
    /// shootDamage once a second, either to ShootingTarget's EnemyScript or, when there is none, to
    /// the player. Damage is skipped when this character's own health is not above zero, and the
    /// loop ends once the victim's health reaches zero.
    /// </summary>
    private IEnumerator fire() {
        
        while(isShooting && Constants.isGameOver == false){
            if(MuzzleFlash != null)
                animateMuzzle();

            if(ShootingTarget)
            {
                EnemyScript es = ShootingTarget.GetComponent<EnemyScript>();
                if(GetComponent<EnemyScript>().currentHealth > 0)
                    es.setDamage(shootDamage, ShootingTarget.transform.position);
                
                if(es.currentHealth <= 0)
                {
                    isShooting     = false;
                    canShoot       = false;
                }
            }
            else {
                if(GetComponent<EnemyScript>().currentHealth > 0)
                    playerScript.DamageHealth(shootDamage);
                
                if(playerScript.playerCurrentHealth <= 0)
                {
                    isShooting     = false;
                    canShoot       = false;
                }
            }
            
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Sets State 28, restores the flash's saved scale and ping-pongs it to zero every 0.02 s;
    /// cancelling first stops tweens from stacking across shots, and onMuzzleComplete hides it 0.5
    /// s later.
    /// </summary>
    void animateMuzzle()
    {
        animator.SetInteger("State", 28);
        MuzzleFlash.SetActive(true);
        MuzzleFlash.transform.localScale = MuzzleScale;
        
        if(fireSound != null)
            fireSound.Play();

        LeanTween.cancel(MuzzleFlash);
        LeanTween.scale(MuzzleFlash, Vector3.zero, 0.02f).setLoopPingPong();
        Invoke("onMuzzleComplete", 0.5f);
    }

    /// <summary>
    /// Moves the trail 100 units per second every frame with no end condition; once the trail is
    /// gone the loop keeps running but moves nothing.
    /// </summary>
    IEnumerator moveForward(GameObject trail)
    {
        float speed = 100;
        while (true)
        {
            if(trail)
                trail.transform.Translate(trail.transform.forward * speed * Time.deltaTime);

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Restores State 27, the shooting idle set by ShootTarget.
    /// </summary>
    void onMuzzleComplete()
    {
        MuzzleFlash.SetActive(false);
        animator.SetInteger("State", 27);
    }

    /// <summary>
    /// Puts the victim in State 26 and zeroes its agent speed; the victim's setDest then returns
    /// early, so it stops taking new destinations.
    /// </summary>
    void stopTargetMovement()
    {
        enemyAnimator.SetInteger("State", 26);
        enemyPB.disableNavmeshAgent();
    }
	
	public void disableNavmeshAgent()
    {
        agent.speed = 0;
    }

    /// <summary>
    /// Chooses NextPoint, whose ArrivePointAnim sets the walk animation and speed, then sends the
    /// agent to currentTarget and marks DestSet.
    /// </summary>
    void setDest()
    {
        // Zero speed marks a character frozen by an attacker; the early return keeps it frozen and
        // leaves DestSet false.
        if(agent.speed == 0)
            return;
        
        if(enemyTarget  && AttackDelayTimer > AttackAfterTime)
        {
            NextPoint = enemyTarget.GetComponent<Point>();
        }
        else {
            NextPoint = TargetPoints[index];
        }
        
        // Collider and speed are reset on each call so SNEAK's smaller collider and half speed
        // last only for that leg.
        collider.center = new Vector3(collider.center.x, collider.center.y, DefColliderPosZ);
        collider.radius = DefColliderRadius;
        agent.speed = WalkSpeed;

        // Shoot mode ignores the point's transition: firing stops and the character runs at
        // WalkSpeed + 1.5 to the shoot point.
        if(ShootMode)
        {   
            isShooting = false;
            StopCoroutine("fire");
            animator.SetInteger("State", 7);
            agent.speed = WalkSpeed + 1.5f;
        }
        else if(NextPoint.ArrivePointAnim == Point.Transition.STAND)
        {
            animator.SetInteger("State", 2);    
        }
        else if(NextPoint.ArrivePointAnim == Point.Transition.RUN)
        {
            animator.SetInteger("State", 7);
            agent.speed = WalkSpeed + 1.5f;
        }
        else if(NextPoint.ArrivePointAnim == Point.Transition.SNEAK)
        {
            // SNEAK example: WalkSpeed 3 gives speed 1.5 and a 0.3 collider radius centred 0.26
            // forward.
            float ColliderPosZ = 0.26f;
            
            collider.center = new Vector3(collider.center.x, collider.center.y, ColliderPosZ);
            collider.radius = 0.3f;
            animator.SetInteger("State", 6);
            agent.speed = WalkSpeed/2;
        }
        else if(NextPoint.ArrivePointAnim == Point.Transition.CAUTIOUSWALK)
        {
            animator.SetInteger("State", 3);
        }
        else if(NextPoint.ArrivePointAnim == Point.Transition.CLIMBING)
        {
            animator.SetInteger("State", 5);    
        }
        else if(NextPoint.ArrivePointAnim == Point.Transition.CROUCHWALK)
        {
            animator.SetInteger("State", 4);
        }
        // DestSet becomes true even when the agent is disabled, so Update does not retry every
        // frame.
        if(agent.enabled)
	        agent.SetDestination(currentTarget.position);
        DestSet = true;
    }

    bool killed;
	Point NextPoint;
    bool DestSet;
    /// <summary>
    /// killed is set first so Update calls this only once; STAB plays State 18 while turning toward
    /// the victim, STRANGLE plays 16, and any other PlayAnimation leaves the animation unchanged.
    /// </summary>
    void FinalBlow()
    {
        killed = true;
        NextPoint = enemyTarget.GetComponent<Point>();
        switch (NextPoint.PlayAnimation) {
            case Point.Anim.STAB:
                    animator.SetInteger("State", 18);
                    StartCoroutine("LookForward");
                    counter = 0;
                break;
            case Point.Anim.STRANGLE:
                    animator.SetInteger("State", 16);
                    counter = 0;
                break;

            default:
                    
                break;
        }
    }

    void SwitchAttackingState()
    {
        // The int overload excludes the upper bound, so RandAnim is 0, 1 or 2, giving States 14,
        // 15 or 17.
        int RandAnim = Random.Range(0,3);
        
        if(RandAnim == 0)
        {
            StartCoroutine("LookForward");
            animator.SetInteger("State", 14);
            counter = 0;
        }
        else if(RandAnim == 1)
        {
            StartCoroutine("LookForward");
            animator.SetInteger("State", 15);
            counter = 0;
        }
        else if(RandAnim == 2)
        {
            StartCoroutine("LookForward");
            animator.SetInteger("State", 17);
            counter = 0;
        }
    }

    /// <summary>
    /// On arrival: idle State 1, the point's stayTime becomes the new TCount and counter restarts.
    /// Shoot mode begins shooting; otherwise, unless the point is DOTHING, its animation plays
    /// through switchAfterDelay about 0.01 s later, after State 1 has been set.
    /// </summary>
    void switchState () {
        NextPoint = currentTarget.GetComponent<Point>();
        animator.SetInteger("State", 1);
        TCount = NextPoint.stayTime;
        counter = 0;
        
        if(ShootMode)
        {
            Invoke("ShootTarget", 0.01f);
        }
        else if(NextPoint.PlayAnimation != Point.Anim.DOTHING)
        {
            Invoke("switchAfterDelay", 0.01f);
        }

    }

    /// <summary>
    /// Stopping fire before starting it keeps only one firing loop running, and LookAtTarget turns
    /// the character toward what it shoots.
    /// </summary>
    void ShootTarget()
    {
        animator.SetInteger("State", 27);
        isShooting = true;
        StopCoroutine("fire");
        StartCoroutine("fire");
        StartCoroutine("LookAtTarget");
    }

    /// <summary>
    /// Maps the point's PlayAnimation to a State number; some branches also turn toward the point
    /// or victim via LookForward, HITFROMFRONT instead turns enemyTarget via FaceAttacker, and an
    /// unlisted value leaves State 1.
    /// </summary>
    void switchAfterDelay()
    {
        if(NextPoint.PlayAnimation == Point.Anim.WARNING)
        {
            animator.SetInteger("State", 8);
            StartCoroutine("LookForward");    
            counter = 0;
        }
        else if(NextPoint.PlayAnimation == Point.Anim.ANGRYMODE)
        {
            animator.SetInteger("State", 9);
            StartCoroutine("LookForward");
            counter = 0;
        }
        else if(NextPoint.PlayAnimation == Point.Anim.WAVE)
        {
            animator.SetInteger("State", 10);
            StartCoroutine("LookForward");
            counter = 0;
        }
        else if(NextPoint.PlayAnimation == Point.Anim.POINT)
        {
            animator.SetInteger("State", 11);
            StartCoroutine("LookForward");
            counter = 0;
        }
        else if(NextPoint.PlayAnimation == Point.Anim.TALK)
        {
            animator.SetInteger("State", 12);
            counter = 0;
        }
        else if(NextPoint.PlayAnimation == Point.Anim.SHRUG)
        {
            animator.SetInteger("State", 13);
            counter = 0;
        }
        else if(NextPoint.PlayAnimation == Point.Anim.HITTOFACE)
        {
            animator.SetInteger("State", 19);
            counter = 0;
        }
        else if(NextPoint.PlayAnimation == Point.Anim.BEINGSTRANGLED)
        {
            animator.SetInteger("State", 20);
            counter = 0;
        }
        else if(NextPoint.PlayAnimation == Point.Anim.HITFROMFRONT)
        {
            StartCoroutine("FaceAttacker");
            animator.SetInteger("State", 21);
            counter = 0;
        }
        else if(NextPoint.PlayAnimation == Point.Anim.HOSTAGE)
        {
            animator.SetInteger("State", 23);
            counter = 0;
        }
        else if(NextPoint.PlayAnimation == Point.Anim.DUCK)
        {
            animator.SetInteger("State", 24);
            StartCoroutine("LookForward");
            counter = 0;
        }
        else if(NextPoint.PlayAnimation == Point.Anim.CONVERSATION)
        {
            animator.SetInteger("State", 25);
            counter = 0;
        }

        else if(NextPoint.PlayAnimation == Point.Anim.SCARED)
        {
            animator.SetInteger("State", 26);
            counter = 0;
        }
    }

    /// <summary>
    /// Turns toward ShootingTarget, or the player when there is none, lerping by 10 × deltaTime
    /// each frame and recomputing the direction as either moves, until Constants.AngleDiff of the
    /// yaws is 1 degree or less.
    /// </summary>
    IEnumerator LookAtTarget () {
        
        if(ShootingTarget)
        {
            Quaternion targetRotation = Quaternion.LookRotation(ShootingTarget.transform.position - transform.position);
            
		    float rotThreshold = 1f;
            while(Constants.AngleDiff(transform.rotation.eulerAngles.y, targetRotation.eulerAngles.y) > rotThreshold)
            {
                
                targetRotation = Quaternion.LookRotation(ShootingTarget.transform.position - transform.position);
                counter = 0;
                transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * 10f);
                yield return null;
            }
        }
        else {
            Quaternion targetRotation = Quaternion.LookRotation(playerScript.transform.position - transform.position);
            
		    float rotThreshold = 1f;
            while(Constants.AngleDiff(transform.rotation.eulerAngles.y, targetRotation.eulerAngles.y) > rotThreshold)
            {
                
                targetRotation = Quaternion.LookRotation(playerScript.transform.position - transform.position);
                counter = 0;
                transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * 10f);
                yield return null;
            }
        }
        
        yield return null;
    }

    /// <summary>
    /// Faces the victim if there is one. Otherwise it faces along the forward direction of the point
    /// just arrived at (NextPoint), using PanicPoint once panic is set.
    /// </summary>
    IEnumerator LookForward() {
        
        if(enemyTarget)
        {
            Quaternion targetRotation = Quaternion.LookRotation(enemyTarget.transform.position - transform.position);
            
		    float rotThreshold = 1f;
		    
            while(Constants.AngleDiff(transform.rotation.eulerAngles.y, targetRotation.eulerAngles.y) > rotThreshold)
            {
                
                targetRotation = Quaternion.LookRotation(enemyTarget.transform.position - transform.position);
                // Holding counter at 0 keeps the stay timer from running until the turn completes.
                counter = 0;
                transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * 10f);
                yield return null;
            }
        }
        else {
            Quaternion targetRotation;
		    if(!panic)
		        targetRotation = Quaternion.LookRotation(NextPoint.transform.forward);
		    else
		        targetRotation = Quaternion.LookRotation(PanicPoint.transform.forward);
		    
		    float rotThreshold = 1f;
		    
            while(Constants.AngleDiff(transform.rotation.eulerAngles.y, targetRotation.eulerAngles.y) > rotThreshold)
            {
		        if(!panic)
		            targetRotation = Quaternion.LookRotation(NextPoint.transform.forward);
		        else
		            targetRotation = Quaternion.LookRotation(PanicPoint.transform.forward);
                counter = 0;
                transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * 10f);
                yield return null;
            }
        }
        yield return null;
    }
    
    /// <summary>
    /// Waits one second, then turns enemyTarget, not this object, by a slower 2 × deltaTime lerp
    /// until its yaw is within 1 degree of facing this character.
    /// </summary>
    IEnumerator FaceAttacker() {
        
        if(enemyTarget)
        {
            yield return new WaitForSeconds(1);
            // The vector from the victim to this object makes the rotation face the victim toward
            // its attacker.
            Quaternion targetRotation = Quaternion.LookRotation(transform.position - enemyTarget.transform.position);
            
		    float rotThreshold = 1f;
            while(Constants.AngleDiff(enemyTarget.transform.rotation.eulerAngles.y, targetRotation.eulerAngles.y) > rotThreshold)
            {
                
                targetRotation = Quaternion.LookRotation(transform.position - enemyTarget.transform.position);
                counter = 0;
                enemyTarget.transform.rotation = Quaternion.Lerp(enemyTarget.transform.rotation, targetRotation, Time.deltaTime * 2f);
                yield return null;
            }
        }
    }

	/// <summary>
	/// Acts on the first PlayerFire only, through ExecutedOnce. With canShoot and a ShootPoint it
	/// enters shoot mode, else with a PanicPoint it sets panic; both put that point in the last
	/// slot, jump index to it and set counter to TCount with DestSet false so the next Update heads
	/// there at once. With neither, nothing changes and a later event can still act.
	/// </summary>
	public void Panic()
	{
		if(canShoot && ExecutedOnce == false && ShootPoint != null)
		{
			ShootMode = true;
			ExecutedOnce = true;
			counter = TCount;
			DestSet = false;
            index = TargetPoints.Length-1;
            TargetPoints[index] = ShootPoint;
		}
		else if(PanicPoint != null && ExecutedOnce == false)
		{
            Debug.Log("Panic");
            panic = true;
			ExecutedOnce = true;
			counter = TCount;
			DestSet = false;
            index = TargetPoints.Length-1;
            TargetPoints[index] = PanicPoint;
		}
	}

    /// <summary>
    /// Shoot mode and the timer jump happen only once, but ShootTarget is called on every fire
    /// event while canShoot holds, restarting the firing loop each time.
    /// </summary>
    public void PanicInVehicle()
    {
        if(canShoot && ExecutedOnce == false)
        {
            ShootMode = true;
            ExecutedOnce = true;
            counter = TCount;
            DestSet = false;
        }
        if(canShoot)
            ShootTarget();
    }

    bool ExecutedOnce;
	bool panic;
#region SceneIndicator
	public Texture Indicator;
	public Vector2 IndicatorDimension;
	
	/// <summary>
	/// Arrow ring size scales with screen width: 375 at 800 px, 750 at 1600 px. It is evaluated
	/// once, in Start, as Unity refuses Screen in a field initialiser.
	/// </summary>
	float Radial;
	/// <summary>
	/// Holds the same EnemyScript as _enemyScript; OnGUI reads it.
	/// </summary>
	EnemyScript _Enemy;

	void OnGUI() 
	{
	    	// Draws only for a living non-civilian during active, unpaused play while enemy units
	    	// remain.
	    	if(!_Enemy.isCivilian && _PointerTarget && !Constants.isGameOver && !Methods.isPausedVar && !Constants.LevelFail && LMC.g_enemyUnitsRemaining > 0 && Constants.BeginPressed && !Constants.MenuFromPause && _Enemy.IsAlive)
    		{
				// Screen points have their origin at the bottom left and GUI at the top left,
				// hence Screen.height minus y below. The point is clamped into a square of side
				// Radial around the centre, and the vector toward the centre is capped at Radial/2
				// so the arrow sits on a ring. Example at 800×600 with Radial 375: an enemy at GUI
				// (700,300) clamps to x 587.5, giving direction (-187.5,0), and the arrow is
				// centred at (587.5,300).
				Vector3         _enemyPositionOnScreen = Camera.main.WorldToScreenPoint (_PointerTarget.position);
				Vector3 clampedPointerTarget=new Vector3(Mathf.Clamp(_enemyPositionOnScreen.x,Screen.width/2f-Radial/2,Screen.width/2f+Radial/2),
				                                         Mathf.Clamp(Screen.height-_enemyPositionOnScreen.y,Screen.height/2f-Radial/2,Screen.height/2f+Radial/2),
				                                         _enemyPositionOnScreen.z);
				Vector2 pointerDirection=new Vector2(Screen.width/2f-clampedPointerTarget.x,Screen.height/2f-clampedPointerTarget.y);
				pointerDirection=Vector2.ClampMagnitude(pointerDirection,Radial/2);
				Rect pointerTargetRect = new Rect (Screen.width/2f-pointerDirection.x-IndicatorDimension.x/2,
				                                  Screen.height/2f-pointerDirection.y-IndicatorDimension.y/2,
				                                  IndicatorDimension.x, IndicatorDimension.y);   
		        GUI.DrawTexture(pointerTargetRect, Indicator); 
    		}
        }
#endregion

}
