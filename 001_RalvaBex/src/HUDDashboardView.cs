/// <summary>
/// HUD view component for the scene-in dashboard panel.
/// </summary>
public sealed class HUDDashboardView : HUDViewBase
{
}
