/*
 * Numbers game messages for one game over a server connection; one counter numbers outgoing
 * messages and also tracks the next incoming number expected.
 */
namespace serverlib {
public class SrGameConnection
{
    public string GameId { get; set; }
    public bool IsServer { get; set; }
    public string OtherPlayerName { get; set; }  

    public SrGameMsgCallback OnRcvMsg { get; set; }

    public SrServerConnection ServerConnection;

    int mNextSeq = 1;

    public void SendGameMsg(string msg)
    {
        ServerConnection.SendMessage("gamemsg " + GameId + " "+ mNextSeq);
        ServerConnection.SendMessage(msg);
        ServerConnection.SendMessage("//END//");
        mNextSeq++;
    }   

    public void RcvGameMsg(int seq, string msg)
    {
        // Only the next expected number is acknowledged and delivered; repeated or out-of-order
        // messages are dropped without an ack.
        if (seq == mNextSeq)
        {
            mNextSeq++;
            ServerConnection.SendMessage("ack " + GameId + " " +  seq);
            OnRcvMsg(this, msg);
        }   
    }
}

}
