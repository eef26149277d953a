/*
 * Base controller handler whose virtual queries return null, zero or false and whose Update does
 * nothing. Subclasses override them and call the protected helpers to pass controller loss and
 * reconnection on to the input manager singleton, which shows or clears the matching popups.
 */
namespace TSInput
{
    public class DefaultControllerHandler
    {
        /// <summary>
        /// Returns the singleton instance rather than the type, so the calls below reach the live
        /// manager.
        /// </summary>
        protected TSInputManager TSInputManager
        {
            get
            {
                return TSInputManager.Instance;
            }
        }
        
        public virtual Rewired.Player GetPlayer(int playerId) { return null; }
        public virtual int AvailablePlayerCount() { return 0; }

        public virtual void Update() { }

        protected void PrimaryUserControllerReconnected()
        {
            TSInputManager.PrimaryUserControllerReconnected();
        }

        protected void ShowPrimaryUserControllerConnectionLostMessage()
        {
            TSInputManager.ShowPrimaryUserControllerConnectionLostMessage();
        }

        protected void ShowOtherUserControllerConnectionLostMessage(int rewiredPlayerId)
        {
            TSInputManager.ShowOtherUserControllerConnectionLostMessage(rewiredPlayerId);
        }

        protected void OtherUserControllerReconnected(int rewiredPlayerId)
        {
            TSInputManager.OtherUserControllerReconnected(rewiredPlayerId);
        }

        public virtual bool IsPrimaryUsingController() { return false; }
        public virtual bool IsPrimaryUsingKeyboardMouse() { return false; }
    }
}
