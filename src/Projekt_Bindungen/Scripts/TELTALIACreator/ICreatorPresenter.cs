/*
 * Declares opening a Spielfeld_DataModel, plain or with a video path. Edit and EditVideo report
 * back through onExitCreator with a model, bytes and an AudioClip. Show and ShowVideo take an
 * audio comment path and return nothing. SupportsModel answers for a given model.
 */
using System;
using UnityEngine;

namespace TELTALIA
{
    public interface ICreatorPresenter
    {
        void Edit(Spielfeld_DataModel model, AudioClip audioComment, Action<Spielfeld_DataModel, byte[], AudioClip> onExitCreator);
        void EditVideo(Spielfeld_DataModel model, string videoPath, AudioClip audioComment, Action<Spielfeld_DataModel, byte[], AudioClip> onExitCreator);
        void Show(Spielfeld_DataModel model, string name, string audioCommentPath);
        void ShowVideo(Spielfeld_DataModel model, string videoPath, string audioCommentPath);
        bool SupportsModel(Spielfeld_DataModel model);
    }
}
