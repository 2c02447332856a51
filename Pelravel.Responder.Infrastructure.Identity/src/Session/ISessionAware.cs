using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Identity.Session
{
    /**
    * Classe che gestiscono uno stato per la singola sessione dovrebbero implementare questi metodi
    * La transizione di stato è per intero da una sessione non autenticata ad una autenticata, quindi di default, a meno di
    * specifiche esigenze, basta sovrascrivere i metodi Load* e Unload* e implementare l'interfaccia.
    *
    * Il vantaggio de uso di sovrascrittura dei metodi e implementazione è che il secondo passaggio lo svolge il framework, che
    * costruisce correttamente i supporti di ordinamento ed esecuzione
    */
    public interface ISessionAware
    {
        /**
         * Invocato prima del caricamento delle Identity. ferma il caching dei servizi
         */
        void SessionStarting()
        {
        }

        /**
         * Metodo invocato per settare le informazioni relative alla Identity dell'utente
         */
        Task LoadIdentityAsync()
        {
            return Task.CompletedTask;
        }

        /**
         * Metodo invocato per caricare le informazioni a livello core necessarie Essendo centrali vengono caricate prima su cui vengono letti e caricati i dati specifici
         * dei servizi
         */
        Task LoadCoreAsync()
        {
            return Task.CompletedTask;
        }

        /**
         * Metodo da sovrascrivere per il caricamento delle informazioni di dettaglio
         *
         * Durante un quest'esecuzione asincrona l'utlizzo dei servizi corretto può essere garantito solo chiedendo provider LATE (ovvero al momento dell'uso) al
         * IServicesProvider, mai mantenendo un suo reference in una variabile. Il comportamento del provider può inoltre essere modificato con i metodi Cache* e
         * RestoreProvider del provider stesso
         */
        Task LoadAsync()
        {
            return Task.CompletedTask;
        }

        /**
         * Metodo da sovrascrivere per il caricamento delle informazioni delle reti per la gestione dei provider
         */
        Task LoadProvisioningAwareAsync(CancellationToken token)
        {
            return Task.CompletedTask;
        }

        /**
         * Notifica l'avvenuto caricamento. ATTENZIONE in questo metodo si può fare uso DIRETTO dei servizi in quanto assumono la pertinanza della sessione.
         */
        void LoadingComplete()
        {
        }

        /**
         * Metodo invocato al termine dell'avvio della sessione. Ridà control al manger dei metodi e riabilita il caching
         */
        void SessionStarted()
        {
        }

        /**
         * Invocato prima della distruzione delle identity
         */
        void SessionEnding()
        {
        }

        /**
         * Metodo da sovrascrivere per la distruzione delle informazioni relative alla Identity dell'utente
         */
        Task UnloadIdentityAsync()
        {
            return Task.CompletedTask;
        }
        
        /**
         * Metodo da sovrascrivere per la distruzione delle informazioni relative alla Identity dell'utente
         */
        void UnloadIdentity()
        {
        }

        /**
         * Metodo da sovrascrivere per la distruzione delle informazioni core
         */
        Task UnloadCoreAsync()
        {
            return Task.CompletedTask;
        }
        
        /**
         * Metodo da sovrascrivere per la distruzione delle informazioni core
         */
        void UnloadCore()
        {
        }

        /**
         * Metodo da sovrascrivere per la distruzione delle informazioni di dettaglio
         *
         * Quets'operazione è da farsi in un contesto locale del thread principale, fatichiamo ancora a considerarla come da eseguirsi in contesto asincrono. Se il
         * TP è in blocking wait potrebbe non reinvocare più il codice async fino a deadlock (con l'eccezione di usare il ConfigureAwait(false) ciò che porta a mantenere
         * un task per ogni await diventando un anti-pattern)
         */
        Task UnloadAsync()
        {
            return Task.CompletedTask;
        }
        
        /**
         * Metodo da sovrascrivere per la distruzione delle informazioni di dettaglio
         *
         * Quets'operazione è da farsi in un contesto locale del thread principale, fatichiamo ancora a considerarla come da eseguirsi in contesto asincrono. Se il
         * TP è in blocking wait potrebbe non reinvocare più il codice async fino a deadlock (con l'eccezione di usare il ConfigureAwait(false) ciò che porta a mantenere
         * un task per ogni await diventando un anti-pattern)
         */
        void Unload()
        {
        }

        /**
         * Metodo invocato dopo la distruzione delle identity
         */
        void SessionEnded()
        {
        }

        /**
         * Metodo invocato quando inizia la chiusura della sessione, ma prima delle chiamate ai service methods interni. Quindi la sessione è ancora in
         * piedi
         */
        Task LoggingOutAsync()
        {
            return Task.CompletedTask;
        }
    }
}
