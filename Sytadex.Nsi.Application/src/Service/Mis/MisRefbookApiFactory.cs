/*
 * Creates a MisRefbookApi for a given refbook. Every API it creates shares the one type factory
 * received in the constructor.
 */
using Sytadex.Nsi.Domain.Entities;

namespace Sytadex.Nsi.Application.Service.Mis
{
    public class MisRefbookApiFactory : IMisRefbookApiFactory
    {
        private IMisRefbookApiTypeFactory _misRefbookApiTypeFactory;

        public MisRefbookApiFactory(IMisRefbookApiTypeFactory misRefbookApiTypeFactory)
        {
            _misRefbookApiTypeFactory = misRefbookApiTypeFactory;
        }

        public IMisRefbookApi Create(RefbookEntity refbook)
        {
            return new MisRefbookApi(refbook, _misRefbookApiTypeFactory);
        }
    }
}
