/*
 * Holds the unit prefab and the shared turn counter, which starts at 1, and publishes the instance
 * on Awake.
 */
using Mirror;
using UnityEngine;

public class RoomBattleManager : NetworkBehaviour
{
    public static RoomBattleManager roomBattleManager;

    public GameObject unitPrefab;
    public int turn = 1;

    private void Awake()
    {
        roomBattleManager = this;
    }
}
