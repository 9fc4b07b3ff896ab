/*
 * Builds a push request body as a JSON string by appending braces, brackets and quoted pairs to
 * one StringBuilder in order. CreateFromPlayerIdAndTag first writes a "where" object whose
 * "channels" object holds an "$all" array of the player id and the tag. It then writes a "data"
 * object of fixed and caller-given fields and closes each level in reverse. The helpers write only
 * their own text, so every Start call needs a later EndObjet with the same isArray flag.
 */
namespace Common.Push
{
   using System.Text;

   using Common.Entities;

   internal static class PushApiObject
   {
      /// <summary>
      /// Creates the parse push.
      /// </summary>
      internal static string CreateFromPlayerIdAndTag(
         string message,
         string playerId,
         string tag,
         Common.Entities.CommonConstants.PushExtraActions pushAction)
      {
         StringBuilder currentBuilder = new StringBuilder();
         StartObject(currentBuilder, false);

         StartObject(currentBuilder, "where", false);

         StartObject(currentBuilder, "channels", false);
         StartObject(currentBuilder, "$all", true);

         currentBuilder.Append("\"" + playerId + "\",");
         currentBuilder.Append("\"" + tag + "\"");

         // Closes in reverse order: the $all array, then channels, then where. A wrong flag here
         // would put ']' where '}' belongs.
         EndObjet(currentBuilder, true);
         EndObjet(currentBuilder, false);
         EndObjet(currentBuilder, false);

         // The helpers never write separators, so this comma between where and data, like those
         // between the data fields, is written by the caller.
         currentBuilder.Append(",");
         StartObject(currentBuilder, "data", false);

         AppendKeyValue(currentBuilder, "action", "com.caldaro.jacks.push_action");
         currentBuilder.Append(",");
         AppendKeyValue(currentBuilder, "alert", message);
         currentBuilder.Append(",");
         AppendKeyValue(currentBuilder, "title", "Jacks");
         currentBuilder.Append(",");
         // The enum goes out as its numeric value inside a string, so a member whose value is 2
         // becomes "jack_action":"2".
         AppendKeyValue(currentBuilder, "jack_action", ((int)pushAction).ToString());
         currentBuilder.Append(",");
         AppendKeyValue(currentBuilder, "sound", "push_notification.caf");
         currentBuilder.Append(",");

         AppendKeyValue(currentBuilder, "badge", "Increment");

         EndObjet(currentBuilder, false);

         // Closes the outer object opened first, leaving braces balanced at two opens and two
         // closes at top level.
         EndObjet(currentBuilder, false);
         return currentBuilder.ToString();
      }

      #region Utilities

      /// <summary>
      /// Writes "key":"value" with the value always quoted and no trailing comma.
      /// </summary>
      private static void AppendKeyValue(StringBuilder currentString, string key, string value)
      {
         currentString.Append("\"");
         currentString.Append(key);
         currentString.Append("\":\"");
         currentString.Append(value);
         currentString.Append("\"");
      }

      private static void AppendKeyValueObject(StringBuilder currentString, string key, string value)
      {
         StartObject(currentString, false);
         AppendKeyValue(currentString, key, value);
         EndObjet(currentString, false);
      }

      private static void StartObject(StringBuilder currentString, bool isArray)
      {
         currentString.Append(isArray ? "[" : "{");
      }

      /// <summary>
      /// Writes "name": and then the opening brace or bracket, for a member that holds an object or
      /// array.
      /// </summary>
      private static void StartObject(StringBuilder currentString, string name, bool isArray)
      {
         currentString.Append("\"");
         currentString.Append(name);
         currentString.Append("\":");
         StartObject(currentString, isArray);
      }

      private static void EndObjet(StringBuilder currentString, bool isArray)
      {
         currentString.Append(isArray ? "]" : "}");
      }

      #endregion
   }
}
