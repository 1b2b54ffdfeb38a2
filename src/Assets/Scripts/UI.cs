using UnityEngine;

//the in-game UI, found by GameManager on the object tagged UI
public class UI : MonoBehaviour
{
}
