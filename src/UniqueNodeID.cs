/*
 * Hands out 0, 1, 2 and so on from a static counter.
 */
using UnityEngine;

public class UniqueNodeID {
    private static int uID = 0;

    public static int getUniqueID() {
        return uID++;
    }
}
