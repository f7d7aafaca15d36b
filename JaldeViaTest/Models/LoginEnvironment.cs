/*
 * Bindable description of a login environment: an identifier, API and login address strings, and a
 * display description, all stored through SetField.
 */
using System;

namespace JaldeVia.Test.Models
{
    public class LoginEnvironment : ModelBase
    {
        private Guid environmentId;
        public Guid EnvironmentId { get => environmentId; set => SetField(ref environmentId, value); }

        private string apiAddress;
        public string ApiAddress { get => apiAddress; set => SetField(ref apiAddress, value); }

        private string loginAddress;
        public string LoginAddress { get => loginAddress; set => SetField(ref loginAddress, value); }

        private string description;
        public string Description { get => description; set => SetField(ref description, value); }
    }
}
