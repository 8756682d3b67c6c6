/*
 * Declares a contract whose implementers expose one parameterless Start method.
 */
namespace IxtaLin
{
    public interface IUnsafeHeaderService
    {
        void Start();
    }
}
