/*
 * Plain value type grouping a captcha's id, url and key strings.
 */
using UnityEngine;

namespace com.calroRix.VkUnityPlugin {
public struct VKCaptcha {
    public string id;
    public string url;
    public string key;
}
}
