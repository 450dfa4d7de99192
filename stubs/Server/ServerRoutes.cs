// Replacement of the TELTALIA app server: the route table. A pattern is a path whose {name} segments match one segment each.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace TELTALIA.Server
{
    public class ServerRoutes
    {
        private readonly List<Tuple<string, Regex, Func<ServerRequest, ServerResponse>>> _routes =
            new List<Tuple<string, Regex, Func<ServerRequest, ServerResponse>>>();

        private readonly Dictionary<Type, object> _shared = new Dictionary<Type, object>();

        /// <summary>State that several areas share (e.g. the accounts), made on first use.</summary>
        public T Shared<T>() where T : new()
        {
            if (!_shared.TryGetValue(typeof(T), out var value))
            {
                _shared[typeof(T)] = value = new T();
            }
            return (T)value;
        }

        public void Add(string method, string pattern, Func<ServerRequest, ServerResponse> handler)
        {
            var regex = "^" + Regex.Replace(Regex.Escape(pattern), @"\\\{(\w+)}", "(?<$1>[^/]+)") + "/?$";
            _routes.Add(Tuple.Create(method, new Regex(regex), handler));
        }

        public ServerResponse Dispatch(ServerRequest request)
        {
            foreach (var route in _routes.Where(r => string.Equals(r.Item1, request.Method, StringComparison.OrdinalIgnoreCase)))
            {
                var match = route.Item2.Match(request.Path);
                if (match.Success)
                {
                    foreach (var name in route.Item2.GetGroupNames().Where(n => !char.IsDigit(n[0])))
                    {
                        request.RouteValues[name] = Uri.UnescapeDataString(match.Groups[name].Value);
                    }
                    return route.Item3(request);
                }
            }
            return null;
        }
    }
}
