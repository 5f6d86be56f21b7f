 /*
  * Mirrors three integers from the static Global class to clients through Unity's legacy
  * networking SyncVars. On the server, Update copies Global.showgame, gamecode and gameopt into
  * the Network* properties every frame. Each setter marks its own dirty bit (1, 2 or 4) through
  * SetSyncVar. OnSerialize writes either all three values or a dirty mask followed by the changed
  * values. OnDeserialize reads them back in the same order and routes gameshowSync through its
  * hook.
  */
 using System.Runtime.InteropServices;
 using UnityEngine;
 using UnityEngine.Networking;


 public class mesagesmgr :NetworkBehaviour  {


    [SyncVar(hook = "OnVarSyncedGameCode")]
    public int gameshowSync;
    [SyncVar]
    public int gameoptSync;
    [SyncVar]
    public int gamecodevarToSync;

    /// <summary>
    /// Assigns only when the value differs, and goes through the property so the change is also
    /// marked dirty.
    /// </summary>
    public void OnVarSyncedGameCode(int gamecode)
    {
        if (gameshowSync != gamecode)
        {
           NetworkgameshowSync = gamecode; 
           if (isClient)
            {
              
            }
        }
    }




    void Update()
    {
        //如果是服务器的话
        if (isServer)
        {
            NetworkgameshowSync=Global.showgame;
            NetworkgamecodevarToSync = Global.gamecode;
            NetworkgameoptSync = Global.gameopt;
        }
    }

    void UNetVersion() { }

    public int NetworkgameshowSync
    {
        get { return gameshowSync; }
        [param: In]
        set
        {
            uint dirtyBit = 1;
            // When a local client is active, the hook runs before the value is stored.
            // syncVarHookGuard stops the hook's own assignment back into this property from
            // re-entering it without end.
            if (NetworkServer.localClientActive && !syncVarHookGuard)
            {
                syncVarHookGuard = true;
                OnVarSyncedGameCode(value);
                syncVarHookGuard = false;
            }
            SetSyncVar(value, ref gameshowSync, dirtyBit);
        }
    }
    public int NetworkgameoptSync
    {
        get { return gameoptSync; }
        [param: In]
        set { SetSyncVar(value, ref gameoptSync, 2); }
    }
    public int NetworkgamecodevarToSync
    {
        get { return gamecodevarToSync; }
        [param: In]
        set { SetSyncVar(value, ref gamecodevarToSync, 4); }
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        // Full state with no mask: all three values in fixed order, matching the initialState
        // branch of OnDeserialize.
        if (forceAll)
        {
            writer.WritePackedUInt32((uint)gameshowSync);
            writer.WritePackedUInt32((uint)gameoptSync);
            writer.WritePackedUInt32((uint)gamecodevarToSync);
            return true;
        }
        // Delta form: the dirty mask is written once, before the first changed value, and the
        // values follow in bit order. For mask 5 the stream is 5, then gameshowSync, then
        // gamecodevarToSync.
        bool wroteSyncVar = false;
        if ((syncVarDirtyBits & 1) != 0)
        {
            if (!wroteSyncVar)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                wroteSyncVar = true;
            }
            writer.WritePackedUInt32((uint)gameshowSync);
        }
        if ((syncVarDirtyBits & 2) != 0)
        {
            if (!wroteSyncVar)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                wroteSyncVar = true;
            }
            writer.WritePackedUInt32((uint)gameoptSync);
        }
        if ((syncVarDirtyBits & 4) != 0)
        {
            if (!wroteSyncVar)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                wroteSyncVar = true;
            }
            writer.WritePackedUInt32((uint)gamecodevarToSync);
        }
        // With nothing dirty, only the mask is written and false is returned.
        if (!wroteSyncVar)
        {
            writer.WritePackedUInt32(syncVarDirtyBits);
        }
        return wroteSyncVar;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            gameshowSync = (int)reader.ReadPackedUInt32();
            gameoptSync = (int)reader.ReadPackedUInt32();
            gamecodevarToSync = (int)reader.ReadPackedUInt32();
            return;
        }
        // Reads must follow the exact order of OnSerialize; one extra or missing read shifts every
        // later value.
        int dirtyBits = (int)reader.ReadPackedUInt32();
        if ((dirtyBits & 1) != 0)
        {
            // gameshowSync is set through its hook rather than assigned directly.
            OnVarSyncedGameCode((int)reader.ReadPackedUInt32());
        }
        if ((dirtyBits & 2) != 0)
        {
            gameoptSync = (int)reader.ReadPackedUInt32();
        }
        if ((dirtyBits & 4) != 0)
        {
            gamecodevarToSync = (int)reader.ReadPackedUInt32();
        }
    }
}
