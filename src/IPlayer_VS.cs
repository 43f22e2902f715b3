/*
 * Lets a versus player be damaged when the other player encloses it with a line.
 */
using UnityEngine;

public interface IPlayer_VS{
    void OnSurroundedByOtherPlayer();
}
