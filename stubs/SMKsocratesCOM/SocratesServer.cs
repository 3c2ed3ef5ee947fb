// Part of the stand-in for the maker's SMKsocratesCOM.dll, not its API: a plain stand-in for the PRO/Socrates
// training server, in process (it never connects anywhere). It answers each request from what the request
// carries and from what earlier requests left (registered students, the logged-in student, open sessions):
// - LOGIN_REQUEST naming a student (STUDENT_FINGERPRINT, _CPF, _CIP or _EMAIL): registers the student on
//   first sight (a new STUDENT_ID), logs them in with a new SESSION_ID; RETURN_CODE 0, the STUDENT_PROFILE (its
//   STUDENT_ID, and what the host registered in Profiles for that identifier) (and INSTRUCTOR_PROFILE if the
//   request names an instructor) and FREE_EXERCISE state 0 (free practice), and the EXERCISES of the student's
//   teaching plan (EXERCISE_STATE 0 and the COURSES that the host registered in Courses) if it registered any,
//   or, when the host scheduled an exercise for that identifier in Schedules, SCHEDULED_EXERCISE with its
//   EXERCISE_CONFIG until a session of that exercise ends. Naming no student (the initial login): RETURN_CODE 0
//   with the logged-in student's profile, session and schedule if one is logged in, else RETURN_CODE 106 (ask
//   for login).
// - LOGOUT_REQUEST: logs the student out; RETURN_CODE 0.
// - SESSION_BEGIN_REQUEST: opens the request's SESSION_ID (a new one if it has none) for its EXERCISE_ID;
//   RETURN_CODE 0 and the SESSION_ID, or 1 if it names no student.
// - SESSION_END_REQUEST: closes the request's SESSION_ID; RETURN_CODE 0, or 1 if that session is not open.
// - EXERCISE_INFO_REQUEST: RETURN_CODE 0 with the exercise the host registered for the EXERCISE_ID in
//   Exercises: EXERCISE_TYPE 1 and its TM_FILEPATH (a teaching plan) if it has one, else EXERCISE_TYPE 0, and
//   its EXERCISE_CONFIG, and the EXERCISE_INFRACTIONS (ID, DESCRIPTION) that the host registered for it in
//   ExerciseInfractions (none if it registered none); or 1 if it registered none.
// - PRODUCT_INFRACTIONS_REQUEST: RETURN_CODE 0 and the INFRACTIONS (ID, DESCRIPTION) that the host registered in
//   ProductInfractions for its SW_TYPE (none if it registered none).
// - any other X_REQUEST, or a request that is not XML: X_RESPONSE (ERROR_RESPONSE) with RETURN_CODE 1.
// Requests keeps every request received; Logs the lines sent by SMKCOM.LOG.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace SMKsocratesCOMDLL
{
    public static class SocratesServer
    {
        private static readonly object sync = new object();
        private static readonly Dictionary<string, string> studentIds = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> openSessions = new Dictionary<string, string>();
        private static string loggedStudentId;
        private static string loggedInstructorId;
        private static string loggedIdentifier;
        private static string loginSessionId;
        private static int lastSession;

        public static readonly List<string> Requests = new List<string>();

        public static readonly List<string> Logs = new List<string>();

        // Exercise id -> its EXERCISE_CONFIG's elements in the backend's values (SCENARIO "2", DAYTIME "19" ...),
        // and TM_FILEPATH, the path of its training-manager file, for a teaching plan; as the host registers them.
        public static readonly Dictionary<string, Dictionary<string, string>> Exercises = new Dictionary<string, Dictionary<string, string>>();

        // Exercise id -> the infractions of the exercise (their ids and descriptions), as the host registers them.
        public static readonly Dictionary<string, Dictionary<string, string>> ExerciseInfractions = new Dictionary<string, Dictionary<string, string>>();

        // A student's identifier (the CPF, CIP, e-mail or fingerprint that the login names) -> the id of the
        // exercise of Exercises scheduled for them, as the host registers them.
        public static readonly Dictionary<string, string> Schedules = new Dictionary<string, string>();

        // A software type (the product's Product_Id) -> its infractions' ids and descriptions, the catalogue that the
        // Training Manager asks for, as the host registers them.
        public static readonly Dictionary<string, Dictionary<string, string>> ProductInfractions = new Dictionary<string, Dictionary<string, string>>();

        // A student's identifier -> the rest of their STUDENT_PROFILE (STUDENT_NAME, STUDENT_GENDER, STUDENT_AGE,
        // STUDENT_POSTAL_CODE, STUDENT_PICTURE ...), as the host registers them.
        public static readonly Dictionary<string, Dictionary<string, string>> Profiles = new Dictionary<string, Dictionary<string, string>>();

        // The COURSE elements of the teaching plan (COURSE_ID, COURSE_NAME, COURSE_DESCRIPTION and the EXERCISES of
        // EXERCISE elements: EXERCISE_ID, EXERCISE_NAME, EXERCISE_DESCRIPTION, EXERCISE_TYPE, EXERCISE_CALIFICATION)
        // that a login answers, as the host registers them.
        public static readonly List<XElement> Courses = new List<XElement>();

        public static void Reset()
        {
            lock (sync)
            {
                studentIds.Clear();
                openSessions.Clear();
                loggedStudentId = null;
                loggedInstructorId = null;
                loggedIdentifier = null;
                loginSessionId = null;
                lastSession = 0;
                Requests.Clear();
                Logs.Clear();
                Exercises.Clear();
                ExerciseInfractions.Clear();
                Schedules.Clear();
                ProductInfractions.Clear();
                Profiles.Clear();
                Courses.Clear();
            }
        }

        public static string Answer(string request)
        {
            lock (sync)
            {
                Requests.Add(request);
                XElement root;
                try
                {
                    root = XDocument.Parse(request).Root;
                }
                catch (XmlException e)
                {
                    return Response("ERROR_RESPONSE", 1, "The request is not XML: " + e.Message).ToString();
                }
                switch (root.Name.LocalName)
                {
                    case "LOGIN_REQUEST":
                        return Login(root).ToString();
                    case "LOGOUT_REQUEST":
                        return Logout().ToString();
                    case "SESSION_BEGIN_REQUEST":
                        return SessionBegin(root).ToString();
                    case "SESSION_END_REQUEST":
                        return SessionEnd(root).ToString();
                    case "EXERCISE_INFO_REQUEST":
                        return ExerciseInfo(root).ToString();
                    case "PRODUCT_INFRACTIONS_REQUEST":
                        Dictionary<string, string> infractions;
                        ProductInfractions.TryGetValue(Value(root, "SW_TYPE") ?? string.Empty, out infractions);
                        return Response("PRODUCT_INFRACTIONS_RESPONSE", 0, (infractions == null ? 0 : infractions.Count) + " infractions for software type " + Value(root, "SW_TYPE") + " (" + Value(root, "COUNTRY") + ", " + Value(root, "LANGUAGE") + ")",
                            new XElement("INFRACTIONS", (infractions ?? new Dictionary<string, string>()).Select(i => new XElement("INFRACTION", new XElement("ID", i.Key), new XElement("DESCRIPTION", i.Value))))).ToString();
                    default:
                        return Response(root.Name.LocalName.Replace("_REQUEST", string.Empty) + "_RESPONSE", 1, "Unknown request " + root.Name.LocalName).ToString();
                }
            }
        }

        internal static void Log(string line)
        {
            lock (sync)
            {
                Logs.Add(line);
            }
        }

        private static XElement Login(XElement request)
        {
            var student = Identity(request, "STUDENT");
            if (student == null)
            {
                if (loggedStudentId == null)
                {
                    return Response("LOGIN_RESPONSE", 106, "No student is logged in on this simulator: ask for login");
                }
                return LoginResponse("Student " + loggedStudentId + " is logged in");
            }
            loggedStudentId = Register(student);
            loggedIdentifier = student.Substring(student.IndexOf(':') + 1);
            var instructor = Identity(request, "INSTRUCTOR");
            loggedInstructorId = instructor == null ? null : Register(instructor);
            loginSessionId = NewSession();
            return LoginResponse("Student " + loggedStudentId + " logged in");
        }

        private static XElement LoginResponse(string message)
        {
            Dictionary<string, string> profile;
            Profiles.TryGetValue(loggedIdentifier, out profile);
            var response = Response("LOGIN_RESPONSE", 0, message, new XElement("SESSION_ID", loginSessionId),
                new XElement("STUDENT_PROFILE", new XElement("STUDENT_ID", loggedStudentId),
                    (profile ?? new Dictionary<string, string>()).Select(v => new XElement(v.Key, v.Value))));
            if (loggedInstructorId != null)
            {
                response.Add(new XElement("INSTRUCTOR_PROFILE", new XElement("STUDENT_ID", loggedInstructorId)));
            }
            string scheduled;
            if (Schedules.TryGetValue(loggedIdentifier, out scheduled) && Exercises.ContainsKey(scheduled))
            {
                response.Add(new XElement("SCHEDULED_EXERCISE", ExerciseConfig(scheduled)));
                return response;
            }
            response.Add(new XElement("FREE_EXERCISE", new XElement("FREE_EXERCISE_STATE", "0")));
            if (Courses.Count > 0)
            {
                response.Add(new XElement("EXERCISES", new XElement("EXERCISE_STATE", "0"), new XElement("COURSES", Courses)));
            }
            return response;
        }

        private static XElement Logout()
        {
            var message = loggedStudentId == null ? "No student was logged in" : "Student " + loggedStudentId + " logged out";
            loggedStudentId = null;
            loggedInstructorId = null;
            loggedIdentifier = null;
            loginSessionId = null;
            return Response("LOGOUT_RESPONSE", 0, message);
        }

        private static XElement SessionBegin(XElement request)
        {
            if (Value(request, "STUDENT_ID") == null && Identity(request, "STUDENT") == null)
            {
                return Response("SESSION_BEGIN_RESPONSE", 1, "The request names no student");
            }
            var session = Value(request, "SESSION_ID") ?? NewSession();
            var exercise = Value(request, "EXERCISE_ID");
            openSessions[session] = exercise;
            return Response("SESSION_BEGIN_RESPONSE", 0, "Session " + session + " begun for exercise " + exercise, new XElement("SESSION_ID", session));
        }

        private static XElement SessionEnd(XElement request)
        {
            var session = Value(request, "SESSION_ID");
            string exercise;
            if (session == null || !openSessions.TryGetValue(session, out exercise))
            {
                return Response("SESSION_END_RESPONSE", 1, "Session " + session + " is not open");
            }
            openSessions.Remove(session);
            string scheduled;
            if (loggedIdentifier != null && Schedules.TryGetValue(loggedIdentifier, out scheduled) && scheduled == exercise)
            {
                Schedules.Remove(loggedIdentifier);
            }
            return Response("SESSION_END_RESPONSE", 0, "Session " + session + " ended with status " + Value(request, "STATUS"));
        }

        private static XElement ExerciseInfo(XElement request)
        {
            var exercise = Value(request, "EXERCISE_ID");
            Dictionary<string, string> values;
            if (exercise == null || !Exercises.TryGetValue(exercise, out values))
            {
                return Response("EXERCISE_INFO_RESPONSE", 1, "Exercise " + exercise + " is not known to this server");
            }
            string path;
            Dictionary<string, string> infractions;
            ExerciseInfractions.TryGetValue(exercise, out infractions);
            var exerciseInfractions = new XElement("EXERCISE_INFRACTIONS", (infractions ?? new Dictionary<string, string>()).Select(i => new XElement("INFRACTION", new XElement("ID", i.Key), new XElement("DESCRIPTION", i.Value))));
            return values.TryGetValue("TM_FILEPATH", out path)
                ? Response("EXERCISE_INFO_RESPONSE", 0, "Exercise " + exercise, new XElement("EXERCISE_TYPE", "1"), new XElement("TM_FILEPATH", path), ExerciseConfig(exercise), exerciseInfractions)
                : Response("EXERCISE_INFO_RESPONSE", 0, "Exercise " + exercise, new XElement("EXERCISE_TYPE", "0"), ExerciseConfig(exercise), exerciseInfractions);
        }

        // The EXERCISE_CONFIG of a registered exercise: its id and its values.
        private static XElement ExerciseConfig(string exercise)
        {
            return new XElement("EXERCISE_CONFIG", new XElement("EXERCISE_ID", exercise),
                Exercises[exercise].Where(v => v.Key != "TM_FILEPATH").Select(v => new XElement(v.Key, v.Value)));
        }

        // The first identifier the request gives for the person (STUDENT or INSTRUCTOR), as "KIND:value".
        private static string Identity(XElement request, string person)
        {
            return new[] { "FINGERPRINT", "CPF", "CIP", "EMAIL" }
                .Select(kind => Value(request, person + "_" + kind) == null ? null : kind + ":" + Value(request, person + "_" + kind))
                .FirstOrDefault(identity => identity != null);
        }

        private static string Register(string identity)
        {
            string id;
            if (!studentIds.TryGetValue(identity, out id))
            {
                id = (studentIds.Count + 1).ToString();
                studentIds[identity] = id;
            }
            return id;
        }

        private static string NewSession()
        {
            return (++lastSession).ToString();
        }

        private static string Value(XElement request, string name)
        {
            var element = request.Element(name);
            return element == null || string.IsNullOrEmpty(element.Value) ? null : element.Value;
        }

        private static XElement Response(string root, int returnCode, string message, params object[] content)
        {
            return new XElement(root, new XElement("RETURN_CODE", returnCode), new XElement("RETURN_MESSAGE", message), content);
        }
    }
}
