/*
 * Coroutine helpers that start an Animator state on layer 0 and either yield until it has played
 * through or report whether it has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class AnimatorHelper 
{
    private static IEnumerator PlayAndWaitUntilState(Animator anim, string state)
    {
        anim.Play(state);
        // Play takes effect on a later update, so the loop waits frame by frame; without it, the
        // length read next would belong to the previous state.
        while (!anim.GetCurrentAnimatorStateInfo(0).IsName(state))
        {
            yield return null; // wait until animator state has changed
        }
    }

    public static IEnumerator PlayAnimationAndWaitUntilEnd(this Animator anim, string state)
    {
        yield return PlayAndWaitUntilState(anim, state);
        yield return new WaitForSeconds(anim.GetCurrentAnimatorStateInfo(0).length);
    }
    
    public static IEnumerator PlayAnimationAndWaitUntilEnd(Animator anim, string state, float leadupTime)
    {
        yield return PlayAndWaitUntilState(anim, state);
        // Resumes leadupTime early: a 2 s clip with leadupTime 0.5 waits 1.5 s.
        yield return new WaitForSeconds(anim.GetCurrentAnimatorStateInfo(0).length - leadupTime);
    }

    public static bool IsAnimationFinished(this Animator anim)
    {
        return anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && !anim.IsInTransition(0);
    }
}
