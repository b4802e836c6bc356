// Stands in for the in-app billing service: keeps the products and answers that nothing is paid.
using System.Collections.Generic;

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

    private readonly List<string> purchased = new List<string>();

    public void InitializeInApps(string[] ids, string[] titles)
    {
        ProductIds = ids;
        ProductTitles = titles;
    }

    public bool IsPurchased(string id)
    {
        return purchased.Contains(id);
    }

    /// <summary>
    /// For tests only: nothing in the stand-in ever pays.
    /// </summary>
    public void SetPurchasedForTest(string id)
    {
        purchased.Add(id);
    }
}
