namespace jalriNor.Legion.Routers.Action
{
    /// <summary>
    /// A provider action; the other interfaces say how it is called.
    /// </summary>
    public interface IAction { }

    public interface IAction_Result { }

    public interface IAction_Result_0
    {
        object ActWithResult(params object[] data);
    }

    public interface IAction_Result_1
    {
        object ActWithResult<T>(params object[] data);
    }

    public interface IAction_Void_0
    {
        void Act(params object[] data);
    }

    public interface IAction_Void_1
    {
        void Act<T1>(params object[] data);
    }
}
