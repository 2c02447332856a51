/*
 * Wraps one incident disposition model for display. Initialize copies the model's id, comment,
 * entry time and a display label into properties, and the model itself is kept in Model.
 * Initialize has to run before the properties hold anything, and a null model throws when model.Id
 * is read.
 */
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;

namespace Pelravel.Responder.Cad.ViewModels
{
    public class CadIncidentDispositionViewModel : ViewModelBase, IParameterizedViewModel<ICadIncidentDisposition>, IModelWrapper<ICadIncidentDisposition>
    {
        private string _id;
        private string _comment;
        private string _disposition;
        private ICadIncidentDisposition _model;
        private DateTimeOffset? _whenCadDispositionEntered;

        /// <summary>
        /// Comment, Disposition and Model have private setters, so this is the only place they
        /// change. Id and WhenCadDispositionEntered can also be set from outside.
        /// </summary>
        public void Initialize(ICadIncidentDisposition model)
        {
            Model = model;
            Id = model.Id;
            // The label is the code's display string when DispositionCode is present. When the
            // code is null, or its display string is null, the raw DispositionKey is used.
            Disposition = model.DispositionCode?.DisplayString() ?? model.DispositionKey;
            Comment = model.Comment;
            WhenCadDispositionEntered = model.WhenCadDispositionEntered;
        }

        public string Id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        public string Comment
        {
            get { return _comment; }
            private set { SetProperty(ref _comment, value); }
        }

        public string Disposition
        {
            get { return _disposition; }
            private set { SetProperty(ref _disposition, value); }
        }

        public DateTimeOffset? WhenCadDispositionEntered
        {
            get { return _whenCadDispositionEntered; }
            set { SetProperty(ref _whenCadDispositionEntered, value); }
        }
        public ICadIncidentDisposition Model
        {
            get { return _model; }
            private set { SetProperty(ref _model, value); }
        }
    }
}
