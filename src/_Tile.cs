/*
 * A placed map tile that builds its abilities from its tile info. The first Init creates one
 * ATileAbility per flag in Info.TileAbilityTypes by reflection and passes each one that flag's
 * arguments; later Init calls only reset the existing abilities. Destroy forwards to each ability
 * and relies on Init having run.
 */
using System.Collections.Generic;
using UnityEngine;

public class _Tile : MonoBehaviour
{

    public int ID { get; set; }

    public int RotateRec { get; set; }

    public Vector2Int OriginCenterGridIndex { get; set; }

    public _TileInfo Info
    {
        get
        {
            // Looked up from TileManager by ID on every access; nothing is cached on the tile.
            return TSingleton<TileManager>.Instance.GetTileInfo(ID);
        }
    }

    public _TileType Type => Info.Type;

    public void Init()
    {
        // A non-null abilities list means the abilities are already built, so Init only resets
        // them.
        if (abilities != null)
        {
            foreach (var ability in abilities)
            {
                ability.Reset();
            }
            return;
        }

        this.abilities = new List<ATileAbility>();
        var abilityTypes = Info.TileAbilityTypes.GetTypeList();
        foreach (var abilityType in abilityTypes)
        {
            // The class is found by "TA_" plus the flag's name, for example TA_GenEnemy, and must
            // have a constructor that takes the tile.
            var abilityInstance = (ATileAbility)System.Activator.CreateInstance(System.Type.GetType("TA_" + abilityType), new[] { this });


            if (Info.TileAbilityArgs != null)
            {
                // A flag with no entry gets null arguments.
                Info.TileAbilityArgs.TryGetValue(abilityType, out var abilityArgs);
                abilityInstance.Init(abilityArgs);
            }
            else
            {
                abilityInstance.Init(null);
            }

            this.abilities.Add(abilityInstance);
        }
    }

    public void Destroy()
    {
        foreach (var ability in abilities)
        {
            ability.Destroy();
        }
    }


    private List<ATileAbility> abilities;
}
