/*
 * Holds the user field names as string constants, with no behaviour. Because they are const, each
 * value is copied into calling code at compile time, so changing one needs a rebuild of every
 * assembly that uses it.
 */
using UnityEngine;
namespace Calnevan.Social.Ixdalor.Fields {
	/// <summary>
	/// Field name keys used in Ixdalor user data requests.
	/// </summary>
	public class UserField {
		public const string ID = "id";
		public const string DISPLAY_NAME = "displayName";
		public const string NICKNAME = "nickname";
		public const string ABOUT_ME = "aboutMe";
		public const string AGE = "age";
		public const string BIRTHDAY = "birthday";
		public const string GENDER = "gender";
		public const string GRADE = "grade";
		public const string HAS_APP = "hasApp";
		public const string THUMBNAIL_URL = "thumbnailUrl";
		public const string JOB_TYPE = "jobType";
		public const string BLOOD_TYPE = "bloodType";
		public const string IS_VERIFIED = "isVerified";
		public const string IS_FAMOUS = "isFamous";
	}	
}
