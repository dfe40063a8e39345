/*
 * Pairs an attack target with its info; Destroy clears the target's IsTargeted flag, then releases
 * both references.
 */
using UnityEngine;

class AttackCommandData
{
    public Transform mTarget;
    public TargetInfo mTargetInfo;

    public void Destroy()
    {
        mTarget.GetComponent<BaseAttackableObject>().IsTargeted = false;
        mTarget = null;

        mTargetInfo.Destroy();
        mTargetInfo = null;
    }
}
