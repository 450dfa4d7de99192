/*
 * Declares read-only lookup of AppBackgroundColor entries, singly by int id or all.
 */
using TELTALIA.Models;
using System.Collections.Generic;

namespace TELTALIA.DataAccess
{
    public interface IBackgroundColorRepository
    {
        AppBackgroundColor GetById(int id);
        List<AppBackgroundColor> GetAll();
    }
}
