using System.Web;

namespace LANRENEX.Services.Interfaces
{
    /// <summary>
    /// Create and update save the model with its two uploads (image and thumbnail, or the two
    /// thumbnails of a game).
    /// </summary>
    public interface IWriteService<TModel, T>
    {
        T Create(TModel model, HttpPostedFileBase image, HttpPostedFileBase thumbnail);

        T Update(TModel model, HttpPostedFileBase image, HttpPostedFileBase thumbnail);

        bool Delete(int id);
    }
}
