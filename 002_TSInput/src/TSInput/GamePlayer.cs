/*
 * Plain record pairing a Rewired player id with a name and a flag that marks the primary player.
 */
namespace TSInput
{
    public class GamePlayer
    {
        internal int rewiredPlayerId;
        internal string playerName;
        internal bool isPrimaryPlayer;

        public GamePlayer(int rewiredPlayerId, bool isPrimary)
        {
            this.rewiredPlayerId = rewiredPlayerId;
            isPrimaryPlayer = isPrimary;
        }
    }
}
