using UnityEngine;

// SKELETON (issue 9 fills it): in-app purchases.
public class Purchaser : MonoBehaviour
{
    private static Purchaser instance;

    public static Purchaser Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
    }

    public void BuyProduct(int productIndex)
    {
    }
}
