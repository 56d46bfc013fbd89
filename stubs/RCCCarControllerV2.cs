// Stand-in for the third-party car controller: it drives nothing; the game's scripts only switch it on and off.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
}
