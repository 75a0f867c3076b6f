using UnityEngine;

public class BsodaEffectScript : MonoBehaviour
{
    public void Gummed() { }
}
