// Stand-in for RoR2's main menu (RoR2.UI.MainMenu): the MainMenuController enters its title screen when
// it starts (its first frame), raising BaseMainMenuScreen.OnEnter; an entered screen is shown and knows its
// controller. The title scene itself is built by StandIn.Scenes.LoadTitleMenu.
namespace RoR2.UI.MainMenu
{
    public partial class BaseMainMenuScreen : global::UnityEngine.MonoBehaviour
    {
        internal MainMenuController myMainMenuController;

        public void OnEnter(global::RoR2.UI.MainMenu.MainMenuController mainMenuController) => On.RoR2.UI.MainMenu.BaseMainMenuScreen.OnEnter_Chain((s, mainMenuController) => s.OnEnterBody(mainMenuController))(this, mainMenuController);
        private void OnEnterBody(global::RoR2.UI.MainMenu.MainMenuController mainMenuController)
        {
            myMainMenuController = mainMenuController;
            gameObject.SetActive(true);
        }
    }

    public partial class MainMenuController : global::UnityEngine.MonoBehaviour
    {
        internal BaseMainMenuScreen titleMenuScreen;
        internal BaseMainMenuScreen currentMenuScreen;

        private void Start()
        {
            currentMenuScreen = titleMenuScreen;
            if (titleMenuScreen != null) titleMenuScreen.OnEnter(this);
        }
    }
}
