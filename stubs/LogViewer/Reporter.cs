// Stand-in for the in-game log viewer (Reporter): a component with nothing to show here.
using UnityEngine;

public class Reporter : MonoBehaviour
{
}
