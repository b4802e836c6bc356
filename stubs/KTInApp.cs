// Stands in for the in-app billing service: keeps the products.
public class KTInApp
{
    private static KTInApp sharedController;

    public static KTInApp SharedController()
    {
        if (sharedController == null)
        {
            sharedController = new KTInApp();
        }
        return sharedController;
    }

    public string[] ProductIds { get; private set; }
    public string[] ProductTitles { get; private set; }

    public void InitializeInApps(string[] ids, string[] titles)
    {
        ProductIds = ids;
        ProductTitles = titles;
    }
}
