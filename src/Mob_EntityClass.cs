using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// A class for enemy mob entities
/// </summary>
[RequireComponent(typeof(Outline))]
[RequireComponent(typeof(Animator))]
public class Mob_EntityClass : MonoBehaviour, IHasHealth
{
    /// <summary>
    /// The enum to determine what action the mob enemy is taking
    /// </summary>
    private enum MobState
    {
        IDLE,
        MOVING,
        ATTACKING,
        TAKING_DAMAGE,
        NONE
    }

    /// <summary>
    /// This mobs scriptable mob data
    /// </summary>
    [SerializeField]
    private MobData _thisMobsData;
    private SceneManager_Scr _sceneLoader;
    /// <summary>
    /// A reference to the mazeGenerator
    /// </summary>
    private MazeGenerator _generator;

    /// <summary>
    /// The number of hit animation states to choose from in the animator
    /// </summary>
    [SerializeField]
    private int _numberOfHitAnims = 0;

    #region Health
    /// <summary>
    /// The mobs maximum health
    /// </summary>
    [Space]
    [Header("Health Settings")]
    private float _maximumHealth = 1;
    /// <summary>
    /// The mobs current health
    /// </summary>
    [SerializeField]
    private float _currentHealth = 1;
    /// <summary>
    /// Whether or not the prefab should be changed to it's dead version when this mob dies
    /// </summary>
    [Space]
    [SerializeField]
    private bool _changeModelOnDeath = false;
    /// <summary>
    /// Whether or not the mob can take damage
    /// </summary>
    private bool _canTakeDamage = true;
    #endregion

    [Space]
    [Header("Outline Settings")]
    [SerializeField]
    private OutlineData _damageOutlineData;
    private Outline _outlineComponent;

    [Space]
    [Header("Anim Settings")]
    [SerializeField]
    private Animator _thisMobsAnimator;
    /// <summary>
    /// This mobs dead version if changing models, not required if not changing prefab on death
    /// </summary>
    [SerializeField]
    private GameObject _deadVersion;

    #region Attack
    /// <summary>
    /// The range to attack the player from
    /// </summary>
    [Space]
    [Header("Attack Settings")]
    private float _attackRange;
    /// <summary>
    /// The height off the ground their attack should cast at, defaulted to 1
    /// </summary>
    private float _attackHeight = 1;
    /// <summary>
    /// Whether mob can attack or not
    /// </summary>
    private bool _canAttack = true;
    /// <summary>
    /// The size of this mobs attack effect sphere
    /// </summary>
    private float _attackSphereRadius;
    /// <summary>
    /// The mobs attack damage
    /// </summary>
    private float _attackDamage;
    /// <summary>
    /// A reference to the PlayerLayer
    /// </summary>
    [SerializeField]
    private LayerMask _playerLayer;
    #endregion

    #region Navigation
    /// <summary>
    /// The max distance at which this mob can detect the player and move towards them
    /// </summary>
    [Header("Navigation Settings")]
    [SerializeField]
    private float _activationRadius = 16;
    /// <summary>
    /// The distance to the player where this mob starts to move
    /// </summary>
    [SerializeField]
    private float _playerDetectionRadius = 8;
    /// <summary>
    /// The state this mob is currently in
    /// </summary>
    [SerializeField]
    private MobState _thisMobsState = MobState.NONE;
    /// <summary>
    /// This entities distance to the player
    /// </summary>
    private float _playerDistance = 0;
    /// <summary>
    /// The distance at which the mob should stop moving towards the player, equal to 1 + _attackRange
    /// </summary>
    private float _mobStopDistance = 0;
    /// <summary>
    /// Whether or not this mobs NavMeshAgent can navigate around the map, set to true once nav mesh modification has been completed
    /// </summary>
    private bool _genNavMeshCompleted = false;
    /// <summary>
    /// The holder for this mobs NavMeshAgent for moving around the scene
    /// </summary>
    [SerializeField]
    private GameObject _navMeshHolder;
    /// <summary>
    /// This mobs NavMeshAgent
    /// </summary>
    [SerializeField]
    private NavMeshAgent _mobNavAgent;

    [SerializeField]
    private bool _entityIsEnabled = true;
    #endregion

    private bool _playerHit = false;
    
    #region Getters
    /// <summary>
    /// A getter for the mobs animator
    /// </summary>
    public Animator ThisMobsAnimator { get => _thisMobsAnimator; }
    /// <summary>
    /// A getter for the mobs attack distance
    /// </summary>
    public float AttackRange { get => _attackRange; }
    #endregion

    /// <summary>
    /// Whether this mob has its damage sphere enabled
    /// </summary>
    [Header("Debug")]
    [SerializeField]
    private bool _castingSphere = false;

    // Start is called before the first frame update
    void Start()
    {
        _sceneLoader = SceneManager_Scr.Instance;
        _generator = GameObject.FindGameObjectWithTag("MazeGenerator")?.GetComponent<MazeGenerator>();
        
        // Without a tagged MazeGenerator the completion event never fires, so the agent is never
        // added and Update never runs the state machine.
        if (_generator != null)
            _generator.OnMazeNavMeshSetupCompleted += MazeGenFinished_NavMeshSetUp;

        #region Setup Agent Settings From Scriptable Object
        // Stats come from the MobData asset at Start and overwrite any inspector values for these
        // fields.
        _maximumHealth = _thisMobsData.MaximumHealth;
        _currentHealth = _thisMobsData.CurrentHealth;

        _attackDamage = _thisMobsData.AttackDamage;
        _attackRange = _thisMobsData.AttackRange;
        _attackHeight = _thisMobsData.AttackHeight;
        _attackSphereRadius = _thisMobsData.AttackSphereRadius;
        #endregion

        _thisMobsState = MobState.IDLE;
        // The mob stops and attacks within one unit beyond its attack reach; an AttackRange of 2
        // gives a stop distance of 3.
        _mobStopDistance = 1 + _attackRange;
        StartCoroutine(SetUpNavMeshAgent());

        // Sets the outline component to default if nothing is already on there
        if (!_outlineComponent)
        {
            _outlineComponent = GetComponent<Outline>();
        }
        if (!_damageOutlineData)
        {
            // Falls back to a default outline asset when none is set in the inspector.
            _damageOutlineData = Resources.Load<OutlineData>("OutlineData/Default_Interactable_Data");
        }
        _damageOutlineData.SetOutlineValues(_outlineComponent, gameObject);
    }

    /// <summary>
    /// A void to bool when navmesh setup completed equals true, since NavMeshAgent cannot be built until after scene NavMesh setup completed
    /// </summary>
    private void MazeGenFinished_NavMeshSetUp()
    {
        _genNavMeshCompleted = true;
    }

    /// <summary>
    /// A co-routine method to wait for maze gen to finish and add this mobs nav mesh agent
    /// </summary>
    /// <returns></returns>
    IEnumerator SetUpNavMeshAgent()
    {
        #region Ready NavMesh Values On Start
        if (_navMeshHolder == null) // If no nav mesh holder is assigned
        {
            Debug.LogWarning("GameObject " + this.gameObject.name + " had no Nav Mesh Agent Holder,\nHolder empty has been created.");
            _navMeshHolder = new GameObject("Nav_Mesh_Holder");
            _navMeshHolder.transform.SetParent(transform, false);
        }
        // The NavMeshAgent is added only after the maze reports its NavMesh is ready, since an
        // agent created earlier has no mesh to sit on.
        yield return new WaitUntil(() => _genNavMeshCompleted);
        _mobNavAgent = _navMeshHolder.AddComponent<NavMeshAgent>();
        #endregion
    }

    /// <summary>
    /// A void to change this mobs health
    /// </summary>
    /// <param name="amount">Amount gained or lost</param>
    /// <param name="isDamage">If taking damage or gaining health</param>
    public void ChangeHealth(float amount, bool isDamage = true)
    {
        if (isDamage && _canTakeDamage)
        {
            // One hit locks out further damage until HitReaction clears the flag, so multiple hits
            // in the same window count once.
            _canTakeDamage = false;
            _thisMobsState = MobState.TAKING_DAMAGE;
            // Started before the health check, so a killing blow still starts the reaction; IsDead
            // then stops it with StopAllCoroutines.
            StartCoroutine(HitReaction());
            _currentHealth -= amount;
            if (_currentHealth <= 0)
            {
                _currentHealth = 0;
                IsDead();
            }
        }
        else if (!isDamage)
        {
            _currentHealth += amount;
            if (_currentHealth > _maximumHealth)
            {
                _currentHealth = _maximumHealth;
            }
        }
    }

    /// <summary>
    /// A method to flash the outline component and play damage anim on a mob
    /// </summary>
    IEnumerator HitReaction()
    {
        _outlineComponent.enabled = true;
        if (_numberOfHitAnims > 0)
        {
            // Picks a hit variant in [0, _numberOfHitAnims) as a float for the blend tree; with
            // zero variants the previous value stays.
            _thisMobsAnimator.SetFloat("DamageState", Random.Range(0, _numberOfHitAnims));
        }
        _thisMobsAnimator.SetTrigger("TakenDamage");
        _canAttack = false;
        // Realtime wait, so the outline flash lasts half a second even under the slow-motion time
        // scale.
        yield return new WaitForSecondsRealtime(.5f);
        _outlineComponent.enabled = false;

        // Wait for hit animation to finish playing
        if (_thisMobsAnimator.GetCurrentAnimatorStateInfo(0).IsName("TakeDamage"))
        {
            // Damage and attacks stay locked until the hit animation is 90% through.
            yield return new WaitUntil(() => _thisMobsAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > .9f);

            _canTakeDamage = true;
            _canAttack = true;
            _thisMobsState = MobState.IDLE;
        }
        else
        {
            Debug.LogWarning("No Anim Called 'TakeDamage'\nWas this blend tree not set up in " + this.gameObject.name + "'s Animator?");
            yield return new WaitForSecondsRealtime(.5f);
            _canTakeDamage = true;
            _canAttack = true;
            _thisMobsState = MobState.IDLE;
        }
    }

    /// <summary>
    /// A void for if this mob has been killed
    /// </summary>
    public void IsDead()
    {
        // Unsubscribes before destruction so the generator's event holds no reference to a
        // destroyed mob.
        if (_generator != null)
            _generator.OnMazeNavMeshSetupCompleted -= MazeGenFinished_NavMeshSetUp;
        StopAllCoroutines();
        if( _changeModelOnDeath)
        {
            // Only when _changeModelOnDeath is set; _deadVersion must then be assigned.
            Instantiate(_deadVersion, transform.position, transform.rotation);
        }
        Destroy(gameObject);
    }

    #region State_Machine
    // Update is called once per frame
    void Update()
    {
        // Distance is measured every frame even while disabled, so the mob can wake when the
        // player comes back within _activationRadius.
        _playerDistance = Vector3.Distance(transform.position, _sceneLoader.GetPlayerPosition());
        CheckIfMobEnabled();

        if (!_entityIsEnabled || _mobNavAgent == null){ return; } // Only check the rest if the mob is enabled and its agent is added

        DamageSphereCast();   // Casts the damage sphere if castingsphere returns true
        // While attacking, detection and state switching are skipped so the attack animation is
        // not interrupted; only its completion is checked.
        if (_thisMobsState == MobState.ATTACKING) // If this mob is attacking then no need to check things
        {
            CheckAnimationCompletion();
            return;
        }

        // Order matters: detection sets MOVING or IDLE, then the attack check may override it with
        // ATTACKING before the state is acted on. A mob taking damage keeps that state until
        // HitReaction ends it.
        if (_thisMobsState != MobState.TAKING_DAMAGE) { CheckIfDetectPlayer(); } // Checks if player is within detection range
        CheckIfAttack(_playerDistance); // Checks if this enemy should attack
        Mob_State(); // Selects which action to take, IDLE, CHASE, ATTACK
    }

    /// <summary>
    /// A void to check if the mob should be enabled based on distance to player
    /// </summary>
    void CheckIfMobEnabled()
    {
        // Past _activationRadius the mob is disabled and its state is cleared to NONE each frame.
        if(!_entityIsEnabled && _playerDistance <= _activationRadius)
        {
            _entityIsEnabled = true;
            return;
        }
        else if (_playerDistance > _activationRadius)
        {
            _entityIsEnabled = false;
            _thisMobsState = MobState.NONE;
            return;
        }
    }

    /// <summary>
    /// A void to check if attack animation is completed after being triggered
    /// </summary>
    void CheckAnimationCompletion()
    {
        var _thisAnimState = _thisMobsAnimator.GetCurrentAnimatorStateInfo(0);
        float _currentAnimTimer = _thisAnimState.normalizedTime;

        bool hasTriggeredAnim = _thisAnimState.IsName("AttackAnimation");
        // If anim has played 98% let them chase again
        if (hasTriggeredAnim && _currentAnimTimer >= .98f)
        {
            _thisMobsState = MobState.IDLE;
        }
        else if (!hasTriggeredAnim) // If not attacking any more return to idle
        {
            _thisMobsState = MobState.IDLE;
        }
    }

    /// <summary>
    /// A void to check if this mob should be moving towards the player
    /// </summary>
    void CheckIfDetectPlayer()
    {
        if (_playerDistance <= _playerDetectionRadius)
        {
            _thisMobsState = MobState.MOVING;
            return;
        }
        _thisMobsState = MobState.IDLE;
        return;
    }

    /// <summary>
    /// A void to check /determine if this enemy should attack the player
    /// </summary>
    /// <param name="distanceToPlayer">The distance from this enemy to the player</param>
    void CheckIfAttack(float distanceToPlayer)
    {
        // _canAttack is false during a hit reaction, so a mob being hit does not start an attack.
        if (distanceToPlayer <= _mobStopDistance && _canAttack)
        {
            _thisMobsState = MobState.ATTACKING;
        }
    }

    /// <summary>
    /// The call to be made to allow damage to be dealt by the sphere cast.
    /// </summary>
    public void CastDamageSphere()
    {
        _castingSphere = true;
    }

    /// <summary>
    /// The call to be made to stop damage from being cast by the sphere collider.
    /// </summary>
    public void StopDamageSphere()
    {
        _castingSphere = false;
        _playerHit = false;
    }

    /// <summary>
    /// A void to cast the damage sphere if it is required.
    /// </summary>
    void DamageSphereCast()
    {
        if (_castingSphere == true)
        {
            // Deals damage at most once per cast window; StopDamageSphere resets the flag for the
            // next attack.
            if (_playerHit) { return; }
            // Sphere centre sits _attackRange in front of the mob and _attackHeight up; the same
            // formula draws the gizmo below.
            Vector3 spherePos = transform.position + (transform.forward * _attackRange) + (transform.up * _attackHeight);
            Collider[] hitColliders = Physics.OverlapSphere(spherePos, _attackSphereRadius, _playerLayer);
            foreach (var hitCollider in hitColliders)
            {
                if (hitCollider.TryGetComponent(out IHasHealth target))
                {
                    target.ChangeHealth(_attackDamage);
                    _playerHit = true;
                }
            }
        }
        else
        {
            _playerHit = false;
        }
    }

    /// <summary>
    /// A void to draw debug attack sphere
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Vector3 spherePos = transform.position + (transform.forward * _attackRange) + (transform.up * _attackHeight);

        Gizmos.DrawWireSphere(spherePos, _attackSphereRadius);
    }

    /// <summary>
    /// A void to call from the animator when not intended to recieve damage
    /// </summary>
    public void DisableTakeDamage()
    {
        _canTakeDamage = false;
    }
    /// <summary>
    /// A void to call from the animator when to re-enable damage taking
    /// </summary>
    public void EnableTakeDamage()
    {
        _canTakeDamage=true;
    }

    /// <summary>
    /// State controller for this mobs state
    /// </summary>
    void Mob_State()
    {
        switch (_thisMobsState)
        {
            case MobState.IDLE:
                IdleMob();
                break;
            case MobState.MOVING:
                MoveMob();
                break;
            case MobState.TAKING_DAMAGE:
                // _mobNavAgent is added only after NavMesh setup; Update waits for it.
                _mobNavAgent.isStopped = true;
                _thisMobsAnimator.SetBool("isMoving", false);
                break;
            case MobState.ATTACKING:
                _mobNavAgent.isStopped = true;
                _thisMobsAnimator.SetBool("isMoving", false);
                MobAttack();
                break;
        }
    }

    /// <summary>
    /// A void to set this mobs animation back to idle and stop navigation
    /// </summary>
    void IdleMob()
    {
        _mobNavAgent.isStopped = true;
        _thisMobsAnimator.ResetTrigger("TakenDamage");
        _thisMobsAnimator.ResetTrigger("Attacked");
        _thisMobsAnimator.SetBool("isMoving", false);
        CheckIfDetectPlayer();
    }

    /// <summary>
    /// A void to set a mobs attack animation. (Damage taken is decided elsewhere)
    /// </summary>
    void MobAttack()
    {
        _thisMobsAnimator.SetTrigger("Attacked");
    }

    /// <summary>
    /// A void to set the mobs NavMesh agent to set it's destination to the player and monitor if they should stop moving or not
    /// </summary>
    void MoveMob()
    {
        if (_playerDistance > _mobStopDistance)
        {
            _mobNavAgent.isStopped = false;
            _mobNavAgent.SetDestination(_sceneLoader.GetPlayerPosition());
            _thisMobsAnimator.SetBool("isMoving", true);
        }
        else
        {
            _mobNavAgent.isStopped = true;
            _thisMobsAnimator.SetBool("isMoving", false);
        }
    }
    #endregion
}
