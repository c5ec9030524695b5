// Stand-in for the SyvaVan server (its business rules, database, sign-in and licences are not
// rebuilt): the request processor the client's dispatchers send to, in the same process. Each
// request is answered with a new, empty response of the type the caller awaits, ExceptionType.None,
// unless a test has set the answer for that request type. Sign-in and licence requests can never
// be given an answer, so nobody is ever signed in and no licence is ever granted.
using System;
using System.Collections.Generic;
using System.Linq;
using Agatha.Common;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Responses;

namespace SyvaVanServer
{
    public class StandInServer : IRequestProcessor
    {
        // Requests that sign a login or an operator in, or answer with a login's modules.
        private static readonly string[] SignInTypeNames =
        {
            "AttemptLoginRequest", "AttemptLoginResponse", "DatabaseUpdateLoginRequest",
            "AttemptOperatorScanRequest", "AttemptTheatreOperatorScanRequest", "AttemptOperatorScanResponse",
            "GetLoginModulesRequest", "LoginModulesDTO"
        };

        private static readonly object Lock = new object();
        private static readonly Dictionary<Type, Answer> Answers = new Dictionary<Type, Answer>();
        private static readonly List<object> Received = new List<object>();

        /// <summary>
        /// Every request and one-way request received since the last Reset, in order.
        /// </summary>
        public static IList<object> ReceivedRequests
        {
            get
            {
                lock (Lock)
                {
                    return Received.ToList();
                }
            }
        }

        /// <summary>
        /// For tests: requests of type TRequest are answered with this response (the same
        /// instance each time) until Reset. Refused for sign-in and licence requests and responses.
        /// </summary>
        public static void SetAnswer<TRequest>(CustomResponse response) where TRequest : CustomRequest
        {
            if (response == null)
            {
                throw new ArgumentNullException("response");
            }
            SetAnswer(typeof(TRequest), new Answer { Response = response }, response.GetType());
        }

        /// <summary>
        /// For tests: requests of type TRequest are answered with a fault, a response of the awaited
        /// type carrying exceptionType and exceptionInfo, until Reset. Refused for sign-in and
        /// licence requests.
        /// </summary>
        public static void SetAnswer<TRequest>(ExceptionType exceptionType, ExceptionInfo exceptionInfo) where TRequest : CustomRequest
        {
            SetAnswer(typeof(TRequest), new Answer { ExceptionType = exceptionType, Exception = exceptionInfo }, null);
        }

        /// <summary>
        /// Forgets every answer set and every request received.
        /// </summary>
        public static void Reset()
        {
            lock (Lock)
            {
                Answers.Clear();
                Received.Clear();
            }
        }

        public Response[] Process(Request[] requests, Type[] responseTypes)
        {
            Response[] responses = new Response[requests.Length];

            lock (Lock)
            {
                for (int i = 0; i < requests.Length; i++)
                {
                    Received.Add(requests[i]);

                    Answer answer;
                    Answers.TryGetValue(requests[i].GetType(), out answer);
                    responses[i] = Respond(answer, responseTypes[i]);
                }
            }

            return responses;
        }

        public void ProcessOneWayRequests(OneWayRequest[] requests)
        {
            lock (Lock)
            {
                Received.AddRange(requests);
            }
        }

        /// <summary>
        /// The answer set by a test, or else a new empty response of the awaited type; null (an
        /// empty answer) when the caller has not named the type it awaits.
        /// </summary>
        private static Response Respond(Answer answer, Type responseType)
        {
            if (answer != null && answer.Response != null)
            {
                return answer.Response;
            }

            Response response = responseType != null ? (Response)Activator.CreateInstance(responseType) : null;

            if (answer != null)
            {
                response = response ?? new FaultResponse();
                response.ExceptionType = answer.ExceptionType;
                response.Exception = answer.Exception;
            }

            return response;
        }

        private static void SetAnswer(Type requestType, Answer answer, Type responseType)
        {
            if (IsSignInOrLicence(requestType) || (responseType != null && IsSignInOrLicence(responseType)))
            {
                throw new InvalidOperationException(string.Format("The server stand-in never signs anyone in nor grants a licence: no answer may be set for {0}.", requestType));
            }

            lock (Lock)
            {
                Answers[requestType] = answer;
            }
        }

        /// <summary>
        /// A sign-in or licence type: a name above, any name holding "Licen" (licence, license,
        /// licensed), or a type built on one (base types, generic arguments).
        /// </summary>
        private static bool IsSignInOrLicence(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                if (SignInTypeNames.Contains(t.Name) || t.Name.Contains("Licen")
                    || t.GetGenericArguments().Any(IsSignInOrLicence))
                {
                    return true;
                }
            }
            return false;
        }

        private sealed class Answer
        {
            public Response Response;
            public ExceptionType ExceptionType;
            public ExceptionInfo Exception;
        }

        /// <summary>
        /// Carries a fault when the caller has not named the response type it awaits.
        /// </summary>
        private sealed class FaultResponse : Response
        {
        }
    }
}
