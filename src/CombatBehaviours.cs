using Combat;
using Global.UI;
using UnityEngine;

/// <summary>
/// These behaviours find CombatMain in Awake, so the combat scene must be loaded before their
/// animator starts.
/// </summary>
public class DoneBehavior : StateMachineBehaviour
{
    private CombatMain main;

    private void Awake()
    {
        this.main = CommonObjects.GetCombatMain();
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        main.ui.turnMenu.Hide();
    }
}

/// <summary>
/// Shows all merch from the combat inventory whenever the merch menu state is entered.
/// </summary>
public class MerchMenuBehavior : StateMachineBehaviour
{
    private CombatMain main;

    void Awake()
    {
        main = CommonObjects.GetCombatMain();
    }

    // Board callbacks
    public void OnBack()
    {
        // Looks CombatMain up again instead of using the field cached in Awake.
        Combat.CombatMain main = CommonObjects.GetCombatMain();
        main.ui.turnMenu.listControl.RestoreCursorMemory();
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        main.ui.turnMenu.ShowMerchMenu(main.inventory.GetAllMerch());
    }
}

public class MixMenuBehavior : StateMachineBehaviour
{
    private CombatMain main;

    void Awake()
    {
        main = CommonObjects.GetCombatMain();
    }

    // Board callbacks
    public void OnBack()
    {
        main = CommonObjects.GetCombatMain();
        main.ui.turnMenu.listControl.RestoreCursorMemory();
        main.GoBack();
    }
    
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Get the beats that the active character has equipped and see if they are
        // allowed to mix with their entire party
        var beats = main.inventory.GetEquippedBeats(main.party.ActiveChar());
        if (main.party.ActiveChar().FindPatchByProperty("MixParty") != null)
            beats = main.inventory.GetAllEquippedBeats();
        // Mix selections are cleared before the menu is shown so a new mix starts from the first
        // slot.
        main.ui.ClearDownToMixIndex();
        main.ui.turnMenu.ShowMixMenu(beats);
    }
    
    /// <returns>
    /// 1 if you can only mix using 2 beats, 2 if you can mix using 3
    /// </returns>
    public static int GetMixMaxIndex()
    {
        if (CommonObjects.GetParty().ActiveChar().FindPatchByProperty("MixThree") != null)
            return 2;
        return 1;
    }
}

public class PlayerTurnBehavior : StateMachineBehaviour
{
    private CombatMain main;

    void Awake()
    {
        main = CommonObjects.GetCombatMain();
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // We only deselect objects when we want to use the mouse
        // This is because if we turn of then on immediately after using
        // the mouse, then a layer will display the evented object. If
        // we then mouse over it, a highlight will appear.
        //
        // Likewise, when we close the turn menu with the mouse, the
        // currently used UI is deselected so that when we go back to the
        // enabled turn menu, no object is highlighted until the cursor
        // is moved
        if (!main.ui.turnMenu.SquelchTurningOn)
            UIHelper.SelectObject(null);
            
        // The turn menu is reset on every entry, even when selection clearing is squelched.
        main.ResetTurnMenu();
    }
    
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!main.ui.turnMenu.SquelchTurningOn)
            main.ui.turnMenu.UpdateTurnMenu();
    }
    
    public override void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        if (!main.ui.turnMenu.SquelchTurningOn)
            UIHelper.SelectObject(null);
    }
}

public class QueueingBehavior : StateMachineBehaviour
{
    private CombatMain main;

    void Awake()
    {
        main = CommonObjects.GetCombatMain();
    }
    
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo,  int layerIndex)
    {
        // The current interruption ends before the player's action is queued.
        main.interruptionQueue.EndCurrentInterruption();
        main.QueuePlayerAction();
        // Clearing these parameters keeps a stale trigger or menu flag from moving the animator
        // back into a menu.
        animator.ResetTrigger("Targeting");
        animator.SetBool("MerchMenu", false);
        animator.SetBool("MixMenu", false);
        // -1 marks that no mix slot is selected.
        animator.SetInteger("MixIndex", -1);
        main.ui.ClearCursors();
        main.ui.turnMenu.Hide();
    }
}

public class TargetingBehavior : StateMachineBehaviour 
{
    private CombatMain main;

    void Awake()
    {
        main = CommonObjects.GetCombatMain();
    }

    public void OnBack()
    {
        Combat.CombatMain main = CommonObjects.GetCombatMain();
        main.ui.turnMenu.listControl.RestoreCursorMemory();
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        main.targeting.InitTargeting(animator);
    }
    
    // Remove any player enemy glows, pointers and movetext objects, switch off this state,
    // select the enemy action button, and turn on the turn menu
    public override void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        main.targeting.CleanUp();
    }        
}

public class VictoryIdleBehavior : StateMachineBehaviour
{
    private CombatMain main;

    void Awake()
    {
        main = CommonObjects.GetCombatMain();
    }

    /// <summary>
    /// Rewards are applied before the experience animation so the window shows the updated party
    /// experience.
    /// </summary>
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
    {
        main.ApplyRewards();
        main.ui.victoryWindow.AnimateEXP(main.party.experience);
    }
}
