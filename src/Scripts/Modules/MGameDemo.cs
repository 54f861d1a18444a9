/*
 * Demo game module that declares seven directive names and answers each one by logging a fixed
 * message through DebugMessage. ICore.GetListOfUsedDirectives hands out listOfCoreDirectives, and
 * SendDirective compares incoming strings against the same constants. A directive added to one of
 * them must also be added to the other.
 */
using UnityEngine;
using DockStation;

public class MGameDemo : MGame
{

    private const string DIR_STARTSCREEN	= "OnStartScreen";
	private const string DIR_LOADINGSTART	= "LoadingStart";
	private const string DIR_ONLOADING		= "OnLoading";
	private const string DIR_LOADINGABORT	= "LoadingAbort";
	private const string DIR_LOADINGFINISH	= "LoadingFinished";
	private const string DIR_GAMELAUNCH		= "GameLaunch";
	private const string DIR_GAMEABORT		= "GameAbort";

    public override string[] listOfCoreDirectives
    {
        get
        {
            // A new array is built on every read, so callers may modify the returned copy.
            return new string[] { DIR_STARTSCREEN, DIR_LOADINGSTART, DIR_ONLOADING, DIR_LOADINGFINISH, DIR_LOADINGABORT, DIR_GAMELAUNCH, DIR_GAMEABORT };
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
	
	protected override void SendDirective( string directive )
	{
        // The base call does nothing at present, but keeps any future base handling ahead of the
        // demo's logging.
        base.SendDirective(directive);
		
		// Matching is exact and case-sensitive. A string such as "gamelaunch" matches no branch
		// and is silently ignored, as is any undeclared directive.
		if( directive == DIR_STARTSCREEN ) OnStartScreen();
		else
		if( directive == DIR_LOADINGSTART ) LoadingStart();
		else
		if( directive == DIR_ONLOADING ) OnLoading();
		else
		if( directive == DIR_LOADINGABORT ) LoadingAbort();
		else
		if( directive == DIR_LOADINGFINISH ) LoadingFinish();
		else
		if( directive == DIR_GAMELAUNCH ) GameLaunch();
		else
		if( directive == DIR_GAMEABORT ) GameAbort();
	}
	
	private void OnStartScreen() 
	{ 
		DebugMessage("ON START SCREEN"); 
	}
	
	private void LoadingStart()
	{ 
		DebugMessage("LOADING STARTED"); 
	}
	
	private void OnLoading() 
	{ 
		DebugMessage("LOADING IN PROCESS"); 
	}
	
	private void LoadingAbort() 
	{ 
		DebugMessage("LOADING ABORTED"); 
	}
	
	private void LoadingFinish() 
	{ 
		DebugMessage("LOADING FINISHED"); 
	}
	
	private void GameLaunch() 
	{ 
		DebugMessage("GAME LAUNCHED"); 
	}
	
	private void GameAbort() 
	{ 
		DebugMessage("GAME ABORTED"); 
	}
}
