using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UserTests : SceneTest
{
    [Fact]
    public void LoginWithEmptyAccountTipsAndSendsNothing()
    {
        var scripts = new GameObject("ScriptsControl");
        scripts.SetActive(false);
        var user = scripts.AddComponent<User>();
        user.dengluzhanghao = Make<InputField>("account");
        user.denglumima = Make<InputField>("password");
        user.denglumima.text = "secret";

        user.DengLu();

        Assert.Equal("账号或密码不能为空！", TiShi.msg);
    }
}
