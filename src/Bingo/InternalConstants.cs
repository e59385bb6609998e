/*
 * Framework name and version, plus data and template paths built from the name.
 */
using UnityEngine;

namespace Bingo {
	public static class InternalConstants {
		public const string FRAMEWORK_NAME = "Bingo";
		public const string FRAMEWORK_VERSION = "0.3.4";

		public static readonly string DATA_ASSET_PATH = "Assets/" + FRAMEWORK_NAME + "/Data/";
		/// <summary>
		/// DATA_PATH is absolute, built from Application.dataPath when the class first initializes;
		/// DATA_ASSET_PATH is project-relative.
		/// </summary>
		public static readonly string DATA_PATH = Application.dataPath + "/" + FRAMEWORK_NAME + "/Data/";

		public static readonly string SCRIPT_TEMPLATES_PATH = "Assets/" + FRAMEWORK_NAME + "/Common/ScriptTemplates";
	}
}
