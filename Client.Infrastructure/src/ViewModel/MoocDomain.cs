/*
 * Data holder pairing a UserDomainEnum value with its display string.
 */
using System;
using Model;

namespace Client.Infrastructure.ViewModel
{
    public class MoocDomain
    {
        public UserDomainEnum UserDomain { get; set; }
        public String UserDomainString { get; set; }
    }
}
