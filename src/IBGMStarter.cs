/*
 * A single hook for starting background music.
 */
using UnityEngine;

public interface IBGMStarter {
    void BGMStart();
}
