using System.Collections;
using System.Collections.Generic;
using Combat;
using Global.UI;
using Field;
using Field.UI;
using UnityEngine;
using Core;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

/// <summary>
/// Moves play between the field and the separately loaded "Combat" scene, hiding the field rather
/// than unloading it so it can be restored on exit.
/// </summary>
public class FieldCombatBridge : MonoBehaviour
{
    // Inspector fields
    [SerializeField]
    private GameObject fieldRoot;
    [SerializeField]
    private Field.FieldPlayer player;
    [SerializeField]
    private Field.FieldMain main;
    [SerializeField]
    private Transform combatCutscenesParent;
    
    // The root of all map objects(NPCs, Map objects, treasure, and the player's navmesh)
    // This will be hidden when transitioning to combat
    // We specifically look for this child as a root for our cutscene story manager
    private GameObject mapRoot;

    // The fieldEnemy prefab will be loaded, even though the troop and BG are async
    private GameObject fieldEnemy;
    // We must store the addressables references for troop and BG so we can dereference them when combat is done
    private AssetReferenceGameObject troopAddr;
    private AssetReferenceGameObject bgAddr;
    // These handles are from the async loading operation
    private AsyncOperationHandle<GameObject> troopHandle;
    private AsyncOperationHandle<GameObject> bgHandle;
    // When we enter combat, we deactivate all enemies(chasing or not) and store whether an enemy involved in combat or not
    // We also acticate field NPCs that wander during combat
    private List<FieldEnemy> fieldEnemies;
    private List<FieldNPC> fieldNPCs;

    public Troop  CurrentTroop { get; private set;}

    // Everything that needs to happen to get everything prepared for combat to begin
    public void StartCombat(GameObject enemy, AssetReferenceGameObject troop, AssetReferenceGameObject bg)
    { 
        fieldEnemy = enemy;
        troopAddr = troop;
        bgAddr = bg;

        // Deactivate all map enemies and NPCs and activate map NPCs that wander during combat
        fieldEnemies = main.ActivateEnemies(false);
        fieldNPCs = main.ActivateFieldNPCs(false);
        // Deactivate all map objects
        mapRoot = GameObject.FindWithTag("MapRoot");
        if (mapRoot != null)
            mapRoot.SetActive(false);
        // Hide player graphics and UI, mute all map music
        fieldRoot.SetActive(false);
        CommonObjects.GetFieldMain().celestial.Pause(true);
        player.SetInvisibleNoGraphics(true);

        StartCoroutine(LoadCombat());
    }

    // Load the combat map async
    private IEnumerator LoadCombat()
    {
        // The play timer is switched off while the scene loads and only switched back on once
        // combat is fully set up.
        GameObject playTimer = CommonObjects.GetGlobal().playTimer.gameObject;
        playTimer.SetActive(false);
        yield return CommonObjects.GetGlobal().assetLoader.LoadSceneAsync("Combat");
        // This lookup only works after the Combat scene has finished loading, which is why it
        // follows the yield.
        var bgParent = GameObject.FindWithTag("TroopBGParent").transform;
        // Async load addressable assets for combat troop and combat BG
        troopHandle = troopAddr.InstantiateAsync(bgParent);
        bgHandle = bgAddr.InstantiateAsync(bgParent);
        // Both loads run together; waiting on each in turn finishes once both are done.
        yield return troopHandle;
        yield return bgHandle;
        CurrentTroop = Logging.GetComponent<Troop>(troopHandle.Result);
        // Old cutscenes from a previous battle are removed before the new troop's cutscene is
        // added.
        GameObjectHelper.ClearChildren(combatCutscenesParent.gameObject);
        var exitCombatPreFadeCutscene = Object.Instantiate(CurrentTroop.cutscenes.exitCombatPreFade, combatCutscenesParent);
        exitCombatPreFadeCutscene.name = CurrentTroop.cutscenes.exitCombatPreFade.name;
                
        // Targeting needs the troop to exist, so it is initialised only after the troop instance
        // is available.
        var combatMain = CommonObjects.GetCombatMain();
        combatMain.targeting.InitPostTroop();
        combatMain.RunningIn();
        combatMain.OrderEnemySuffixLetters();
        playTimer.SetActive(true);
    }

    // Everything that needs to happen to return from combat to the field
    public void ExitCombat(ExitState exitState)
    {
        // The unload runs as a coroutine, so the rest of this method runs before the scene is
        // gone.
        StartCoroutine(CommonObjects.GetGlobal().assetLoader.UnloadSceneAsync("Combat"));
        // Cleanup combat assets
        Addressables.ReleaseInstance(troopHandle);
        Addressables.ReleaseInstance(bgHandle);

        // Make map objects appear again
        if (mapRoot != null)
            mapRoot.SetActive(true);
        // Make field graphics and UI appear again, unmute map music
        fieldRoot.SetActive(true);
        CommonObjects.GetFieldMain().celestial.Pause(false);

        // Make enemies active again, start a new pathfind timer
        foreach (FieldEnemy enemy in fieldEnemies)
        {
            enemy.Activate(true);
            enemy.ReturnToPathIfChasing();
        }
            
        // Make NPCs active again 
        foreach (FieldNPC fnpc in fieldNPCs)
            fnpc.Activate(true);
        
        // Destroy the enemy encounter interact area, conditionally make the enemy active changes
        if (fieldEnemy != null)
        {
            // Deactivates the interactable and triggerstate
            FieldEnemyEncounter ene = fieldEnemy.GetComponentInChildren<FieldEnemyEncounter>(true);
            ene.gameObject.SetActive(false);
            
            // Deactivate completely
            if (ene.deactivateOnDeath)
                fieldEnemy.SetActive(false);
            
            // Couldn't avoid the battle, we won!
            if (exitState == ExitState.VICTORY)
            {
                // The Lua variable is only set when it already exists, so enemies without a
                // declared variable record nothing.
                string encounter_name = $"FieldEnemy.{fieldEnemy.name}";
                if (PixelCrushers.DialogueSystem.DialogueLua.DoesVariableExist(encounter_name))
                    PixelCrushers.DialogueSystem.DialogueLua.SetVariable(encounter_name, true);
            }
        }

        // Reset all player stuff
        player.SetCharacterAnimator();
        player.ResetAbility();
        player.abilities.exitState = exitState;
    }
}
