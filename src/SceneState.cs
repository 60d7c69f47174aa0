/*
 * A key-value snapshot of a scene's fields, with values stored as boxed objects.
 */
using System.Collections.Generic;

public struct SceneState
{
    public Dictionary<string, object> parameters;

    public SceneState(Dictionary<string, object> parameters)
    {
        // Copies the given dictionary, so later changes to it do not alter the state.
        this.parameters = new(parameters);
    }

    public T Get<T>(string key, T defaultValue = default)
    {
        return parameters.TryGetValue(key, out var value)
            ? (T)value
            : defaultValue;
    }
}
