namespace Com.Soft.Samurai.Oosouji
{
    /// <summary>
    /// モデルのシングルトン（初めて使うときに作って初期化する）
    /// </summary>
    public class BaseModel<T> where T : BaseModel<T>, new()
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new T();
                    _instance.Initialize();
                }
                return _instance;
            }
        }

        public virtual void Initialize()
        {
        }
    }
}
