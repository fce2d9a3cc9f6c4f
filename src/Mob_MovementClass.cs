using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// A class for moving an entity through navigation.
/// This class should not be used if moving with an animator root motion
/// </summary>
public class Mob_MovementClass : MonoBehaviour
{
    private SceneManager_Scr _sceneLoader;
    /// <summary>
    /// This entity, mob, class attatched to this obj
    /// </summary>
    [SerializeField]
    private Mob_EntityClass _entityClass;
    /// <summary>
    /// This entities navigation agent
    /// </summary>
    [SerializeField]
    private NavMeshAgent _mobNavAgent;
    /// <summary>
    /// This entities attack range
    /// </summary>
    float _attackRange;
    /// <summary>
    /// This entities current distance from the player
    /// </summary>
    [SerializeField]
    private float _playerDistance = 0;
    /// <summary>
    /// A check to tell if this entity can move or not
    /// </summary>
    private bool _canMove = true;
    /// <summary>
    /// A check to tell if the player has come within stopping distance of this entity
    /// </summary>
    public bool PlayerInRange { get; private set; } = false;

    // Start is called before the first frame update
    void Start()
    {
        _sceneLoader = SceneManager_Scr.Instance;
        _mobNavAgent = (_mobNavAgent != null) ? _mobNavAgent : gameObject.GetComponent<NavMeshAgent>();
        _entityClass = (_entityClass != null) ? _entityClass : gameObject.GetComponent<Mob_EntityClass>();
        // Read once at Start; a later change to the entity's attack range is not picked up.
        _attackRange = _entityClass.AttackRange;
    }

    // Update is called once per frame
    void Update()
    {
        _playerDistance = Vector3.Distance(transform.position, _sceneLoader.GetPlayerPosition());
        // This component stops at 2 + attack range, one unit further out than Mob_EntityClass's 1
        // + attack range.
        if (_playerDistance > 2 + _attackRange && _canMove)
        {
            PlayerInRange = false;
            _mobNavAgent.isStopped = false;
            _mobNavAgent.SetDestination(_sceneLoader.GetPlayerPosition());
            _entityClass.ThisMobsAnimator.SetBool("isMoving", true);
        }
        else
        {
            PlayerInRange = _playerDistance <= 2 + _attackRange;
            _mobNavAgent.isStopped = true;
            _entityClass.ThisMobsAnimator.SetBool("isMoving", false);
        }
    }

    /// <summary>
    /// A void to control whether this entity can move or not, primarily for attack animation.
    /// </summary>
    /// <param name="canMove">Whether this entity is given movement sattus or not.</param>
    public void MovementEnabled(bool canMove)
    {
        _canMove = canMove;
    }
}
