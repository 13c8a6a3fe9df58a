/*
 * Gives a UI Page a TModel that is created with its parameterless constructor on first access to
 * Model and reused afterward; creating it runs ModelBase's context setup.
 */
using Beltelio.UI;


namespace Solnelix.Models
{
    public abstract class ModelPage<TModel> : Page where TModel : ModelBase, new()
    {
        private TModel _model;

        protected ModelPage()
        {
        }

        public TModel Model
        {
            get
            {
                if (_model == null)
                {
                    _model = new TModel();
                }
                return _model;
            }
        }
    }
}
