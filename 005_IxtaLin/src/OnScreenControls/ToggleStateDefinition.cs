/*
 * Describes a toggle's state request (its path, type, payload and Body) and the States it can be
 * in, all fixed by the constructor. States has no setter, but the list itself can still be
 * changed.
 */
namespace IxtaLin.OnScreenControls
{
    using System.Collections.Generic;

    public class ToggleStateDefinition
    {
        public ToggleStateDefinition(
            string requestPath,
            string requestType,
            string requestPayload,
            ToggleStateDefinitionBody body,
            IList<State> states)
        {
            RequestPath = requestPath;
            RequestType = requestType;
            RequestPayload = requestPayload;
            Body = body;
            States = states;
        }

        public string RequestPath { get; }

        public string RequestType { get; }

        public string RequestPayload { get; }

        public ToggleStateDefinitionBody Body { get; }

        public IList<State> States { get; }
    }
}
