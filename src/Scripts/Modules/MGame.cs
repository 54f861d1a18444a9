/*
 * Base game module for the ICore contract. The explicit ICore members forward to
 * listOfCoreDirectives and to the protected SendDirective, which subclasses override to declare
 * and handle their own directive names. At this level the list is empty and directives are
 * ignored.
 */
using UnityEngine;
using DockStation;

public class MGame : Module, ICore
{
    public GameObject screenGame;

	public virtual string[] listOfCoreDirectives
    {
        get
        {
            return new string[]{};
        }
    }
    
    protected override void Awake()
    {
        base.Awake();
    }
    
    protected override bool Initialization()
    {
        return base.Initialization();
    }

    public override void LaunchModule()
    {
        base.LaunchModule();
    }
    
    string[] ICore.GetListOfUsedDirectives()
    {
        return listOfCoreDirectives;
    }

    void ICore.SendDirective(string directive)
    {
        SendDirective(directive);
    }

    protected virtual void SendDirective(string directive)
    {
    }
}
