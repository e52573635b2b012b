/*
 * Pairs a name with a callback that ExecuteAction runs on demand; the callback is fixed at
 * construction.
 */
using System;

public class UnitAuthorizedAction
{
    public string actionName;
    private readonly Action action;

    public UnitAuthorizedAction(string actionName, Action action)
    {
        this.actionName = actionName;
        this.action = action;
    }

    public void ExecuteAction()
    {
        action();
    }
}
