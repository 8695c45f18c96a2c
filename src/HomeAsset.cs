/*
 * Component that holds an integer login record any script can set.
 */
using UnityEngine;

public class HomeAsset : MonoBehaviour
{
    public int LoginRecord { get; set; }
}
