using UnityEngine;

public class ManagerBase : Singleton<ManagerBase>
{
    public Player player;

    /// <summary>
    /// Subclasses that override Awake must call base so the singleton registers.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
    }


    public virtual void Start()
    {

    }

    // Update is called once per frame
    public virtual void Update()
    {

    }

}
