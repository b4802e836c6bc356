// Stands in for the Game Center sign-in service: counts sign-in requests and never signs in.
public class KTGameCenter
{
    private static KTGameCenter sharedCenter;

    public static KTGameCenter SharedCenter()
    {
        if (sharedCenter == null)
        {
            sharedCenter = new KTGameCenter();
        }
        return sharedCenter;
    }

    public int AuthenticateCount { get; private set; }

    public void Authenticate()
    {
        AuthenticateCount++;
    }
}
