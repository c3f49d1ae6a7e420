/// <summary>
/// Per-type hooks for pool get, create and return; get and create also pass the pooled object typed
/// as object.
/// </summary>
public interface IObjectPoolFunctionality
{
    void UniqueGetObjectFunctionality(ObjectToPool currentObjectToPool, object currentObject);
    void UniqueCreateObjectFunctionality(ObjectToPool currentObjectToPool, object currentObject);
    void UniqueReturnObjectFunctionality(ObjectToPool currentObjectToPool);
}
