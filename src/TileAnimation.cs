/*
 * Fall and Pulse have empty bodies; calling either changes nothing.
 */
using UnityEngine;

public class TileAnimation : MonoBehaviour
{
    public void Fall() {
        
    }

    public void Pulse() {
        
    }
}
