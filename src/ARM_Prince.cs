/*
 * Subclass of Prince that, once the base action start has run, turns the prince to a fixed facing
 * for each listed action type and plays an extra Animator clip for Head1 and Head2.
 */
using UnityEngine;

public class ARM_Prince : Prince
{   
    protected override void ActionBegin(ActionType action, GameObject target)
    {
        // The base call runs first, so the direction set below replaces any facing it chose;
        // action types missing from the switch keep whatever m_Direction holds after it.
        base.ActionBegin(action, target);
        switch (action)
        {
            case ActionType.DunPai:
                m_Direction = Vector3.right;
                break;
            case ActionType.FuTou:
                m_Direction = Vector3.right;
                break;
            case ActionType.Jian:
                m_Direction = Vector3.right;
                break;
            case ActionType.Shoes1:
            // Shoes1 and Shoes3 share one branch and are the only listed actions that face left.
            case ActionType.Shoes3:
                m_Direction = Vector3.left;
                break;
            case ActionType.Shoes2:
                m_Direction = Vector3.right;
                break;
            case ActionType.Head1:
                m_Direction = Vector3.right;
                _Animator.Play("Up1");
                break;
            case ActionType.Head2:
                m_Direction = Vector3.right;
                _Animator.Play("Up2");
                break;
            case ActionType.Head3:
                m_Direction = Vector3.right;
                break;
        }
    }
}
