/*
 * Contracts for session logs. A SessionLog registers itself and gets or sets its SessionLogData
 * under a UID. Readers and writers move lists of that data, and the local variants add loading
 * from or saving to a file path.
 */
using System.Collections.Generic;

namespace Castle {
    public interface SessionLog {
        void registerSessionLog();
        string getSessionLogUID();
        SessionLogData getSessionData();
        void setSessionData( SessionLogData data);
    }

    public interface SessionLogReader {
        bool read();

        List<SessionLogData> getSessionLogData();
    }

    public interface SessionLogWriter {
        void write( List<SessionLogData> data );
    }

    public interface SessionLogReader_Local: SessionLogReader {
        void loadFromPath( string path );
    }

    public interface SessionLogWriter_Local : SessionLogWriter {
        void saveToPath( string path );
    }
}
