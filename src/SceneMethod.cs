namespace PP_480_Manager
{
    /// <summary>
    /// Contract each scene controller follows for ClientSceneManager.
    /// </summary>
    abstract class SceneMethod
    {
        public abstract void Init(); // 초기화

        /// <summary>
        /// May switch to another scene in place of showing its own view.
        /// </summary>
        public abstract void On(); // UI를 보이게하는 메서드
        public abstract void Off(); // UI를 안보이게 하는 메서드
    }
}
