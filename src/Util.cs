using System.Collections.Generic;
using Facebook.MiniJSON;

public class Util {
	// The Graph path of a user's picture at the given size.
	public static string GetPictureURL (string facebookID, int width, int height) {
		return "/" + facebookID + "/picture?width=" + width + "&height=" + height;
	}
	
	// The profile's own fields (id, first_name); nested ones such as friends are left out.
	public static Dictionary<string, string> DeserializeJSONProfile (string response) {
		Dictionary<string, string> profile = new Dictionary<string, string>();
		foreach(KeyValuePair<string, object> field in (Dictionary<string, object>)Json.Deserialize(response)){
			if(field.Value is string) profile[field.Key] = (string)field.Value;
		}
		return profile;
	}
	
	// The friends, each a dictionary with first_name and id.
	public static List<object> DeserializeJSONFriends (string response) {
		Dictionary<string, object> profile = (Dictionary<string, object>)Json.Deserialize(response);
		return (List<object>)((Dictionary<string, object>)profile["friends"])["data"];
	}
}
