using UnityEngine;

public class SpawnerController : MonoBehaviour
{
    public Transform albinTransform;
    public bool activeOnLeft;
    public bool isDomain;

    // This Transform defines the border of another domain, which allows for spawning in a dedicated area.
    public Transform domainOtherBorder;

    public ObjectPooler pooler;


    private void FixedUpdate()
    {
        ConfigureCanSpawn();
    }

    private void Awake()
    {
        isDomain = domainOtherBorder != null;
        albinTransform = GameObject.FindWithTag("Albin").transform;
    }

    private void ConfigureCanSpawn()
    {
        if (!isDomain)
            pooler.UpdateCanSpawn(activeOnLeft
                ? albinTransform.position.x < transform.position.x
                : albinTransform.position.x > transform.position.x);
        else
        {
            var (isBeforeSpawnerIfActiveOnLeft, isBeforeTargetIfActiveOnLeft) = ConfigureDomain();
            
            pooler.SetDomain(isBeforeSpawnerIfActiveOnLeft, isBeforeTargetIfActiveOnLeft);
        }
    }

    private (bool isBeforeSpawnerIfActiveOnLeft, bool isBeforeTargetIfActiveOnLeft) ConfigureDomain()
    {
        var albinX = albinTransform.position.x;
        bool isBeforeSpawnerIfActiveOnLeft;
        bool isBeforeTargetIfActiveOnLeft;
        
        if (activeOnLeft)
        {
            isBeforeSpawnerIfActiveOnLeft = albinX < transform.position.x;
            isBeforeTargetIfActiveOnLeft = albinX > domainOtherBorder.transform.position.x;
        }
        else
        {
            isBeforeSpawnerIfActiveOnLeft = albinX > transform.position.x;
            isBeforeTargetIfActiveOnLeft = albinX < domainOtherBorder.transform.position.x;
        }

        return (isBeforeSpawnerIfActiveOnLeft, isBeforeTargetIfActiveOnLeft);
    }

    private void OnDrawGizmos()
    {
    }

    private void OnDrawGizmosSelected()
    {
#if UNITY_EDITOR
        if (!isDomain) return;

        var targetPosition = new Vector3(domainOtherBorder.transform.position.x, transform.position.y);
        Gizmos.color = Color.magenta;
        Gizmos.DrawLine(transform.position, targetPosition);
#endif
    }
}
