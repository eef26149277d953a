// Stand-in for the NGUI-style EnableCondition and DisableCondition (global: FENRIREX uses them unqualified). A DisableCondition's value is the Direction after which the target is disabled.
public enum EnableCondition
{
	DoNothing,
	EnableThenPlay
}

public enum DisableCondition
{
	DisableAfterReverse = -1,
	DoNotDisable = 0,
	DisableAfterForward = 1
}
