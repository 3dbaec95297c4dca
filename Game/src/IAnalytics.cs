/*
 * Contract for an analytics backend, with setup and quit calls and keyed events that carry
 * string-to-string parameters.
 */
using System.Collections.Generic;

public interface IAnalytics
{

    void Init();
    void Event(string key, Dictionary<string, string> parameters);
    void BeginEvent(string key, Dictionary<string, string> parameters);
    void EndEvent(string key, Dictionary<string, string> parameters);
    void Quit();

}
