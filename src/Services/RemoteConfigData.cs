/*
 * Holds remote configuration settings as a Unity asset: a file name, a config secret, main and
 * test server addresses, and an upload address and secret, each exposed through a read-only
 * property. The static Data property loads the asset once through the inherited Load and caches
 * it, so later reads share one instance.
 */
using UnityEngine;
namespace TelneDor.Services{
    [CreateAssetMenu(menuName = "RALLAREX/Config/Remote Config Data")]
    public class RemoteConfigData :ModuleData{
        private static RemoteConfigData _data;
        public static RemoteConfigData Data{
            get{
                // Unity's overloaded equality also treats a destroyed asset as null, so the asset
                // is reloaded in that case.
                if (_data ==  null)
                {
                    _data = Load<RemoteConfigData>();
                }
                return _data;
            }
        }

        public string ConfigFileName{
            get{
                return _configFileName;
            }
        }

        public string ConfigSecret{
            get{
                return _configSecret;
            }
        }

		public string ServerURL {
			get {
				return _serverURL;
			}
		}

		public string ServerURLTest {
			get {
				return _serverURLTest;
			}
		}
		public string UploaderServerURL {
			get {
				return _uploaderURL;
			}
		}

		public string UploaderSecret {
			get {
				return _uploaderSecret;
			}
		}
		[SerializeField]
		private string _configFileName = "config.bin";

		[SerializeField]
		private string _configSecret = "CONFIG_SECRET_PLACEHOLDER";

		[SerializeField]
		private string _serverURL = "https://remote-config.example/configs.json";

		[SerializeField]
		private string _serverURLTest = "https://remote-config.example/configs.json11";

		[SerializeField]
		private string _uploaderURL = "https://remote-config.example/configs/";

		[SerializeField]
		private string _uploaderSecret = "UPLOADER_SECRET_PLACEHOLDER";

    }
}
